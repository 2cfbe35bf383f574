using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Folder
{
    /// <summary>A selected entity: its type's full name and its id.</summary>
    [DataContract]
    public class EntityTypeAndId
    {
        [DataMember] public string EntityTypeName { get; set; }
        [DataMember] public string EntityId { get; set; }
    }
}
