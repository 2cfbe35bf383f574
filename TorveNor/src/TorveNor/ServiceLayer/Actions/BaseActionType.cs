using System.Runtime.Serialization;
using TorveNor.ServiceLayer.Actions.Common;

namespace TorveNor.ServiceLayer.Actions
{
    /// <summary>
    /// An action the server offers on an entity or folder, with the handler that runs it in each client.
    /// </summary>
    [DataContract]
    public class BaseActionType
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Category { get; set; }
        [DataMember]
        public string ActionUniqueName { get; set; }
        [DataMember]
        public CLIActionHandler CLIActionHandler { get; set; }
        [DataMember]
        public WebFormActionHandler WebFormActionHandler { get; set; }
    }
}
