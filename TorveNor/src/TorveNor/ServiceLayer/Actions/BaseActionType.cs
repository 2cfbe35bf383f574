using System.Runtime.Serialization;
using TorveNor.ServiceLayer.Actions.Common;

namespace TorveNor.ServiceLayer.Actions
{
    /// <summary>
    /// An action the server offers on an entity or folder, with the handler that runs it in each client; its
    /// header is what lists show of it.
    /// </summary>
    [DataContract]
    public class BaseActionType : ActionHeader
    {
        [DataMember]
        public CLIActionHandler CLIActionHandler { get; set; }
        [DataMember]
        public WebFormActionHandler WebFormActionHandler { get; set; }
    }
}
