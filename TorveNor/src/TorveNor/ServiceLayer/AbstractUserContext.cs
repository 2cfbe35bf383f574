using System.Runtime.Serialization;
using TorveNor.ServiceLayer.Services.Folder;

namespace TorveNor.ServiceLayer
{
    /// <summary>Who calls a service. Only the members the server configuration service and the portal's holder use.</summary>
    [DataContract]
    public abstract class AbstractUserContext
    {
        [DataMember] public DisplayType DisplayType { get; set; }
        [DataMember] public string ClientEventSessionId { get; set; }
    }
}
