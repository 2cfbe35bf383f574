using System.Runtime.Serialization;

namespace TorveNor.Utilities.Messaging
{
    /// <summary>An entity an action ran on: its class, id and folder.</summary>
    [DataContract]
    public class EntityActionInfo
    {
        [DataMember] public string EntityClassName { get; set; }
        [DataMember] public string EntityID { get; set; }
        [DataMember] public string FolderID { get; set; }
        [DataMember] public string ActionID { get; set; }
    }
}
