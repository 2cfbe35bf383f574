using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Folder
{
    /// <summary>One action chosen on one entity (as the portal posts a multi-action's selection).</summary>
    [DataContract]
    public class EntityAction
    {
        [DataMember] public string ActionUniqueName { get; set; }
        [DataMember] public string EntityId { get; set; }
        [DataMember] public string EntityTypeName { get; set; }
        [DataMember] public string EntityFolderId { get; set; }
    }
}
