using System.Runtime.Serialization;
using TorveNor.ServiceLayer.Actions.TypeDefinitions;

namespace TorveNor.Utilities.Messaging
{
    /// <summary>The event of a finished action: the entities it ran on and what the clients refresh.</summary>
    [DataContract]
    public class ActionMessage
    {
        [DataMember] public RefreshScope RefreshScope { get; set; }
        [DataMember] public EntityActionInfo[] Entities { get; set; }
        [DataMember] public string FolderID { get; set; }
        [DataMember] public string ActionName { get; set; }
        [DataMember] public string ActionTypeName { get; set; }
        [DataMember] public bool RequiresLeaseCheck { get; set; }
        [DataMember] public string ActionUniqueName { get; set; }
    }
}
