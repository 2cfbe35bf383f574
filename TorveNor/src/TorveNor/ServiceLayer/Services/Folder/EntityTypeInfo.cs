using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Folder
{
    /// <summary>An entity type by name, as a search is limited to it.</summary>
    [DataContract]
    public class EntityTypeInfo
    {
        [DataMember] public string EntityTypeName { get; set; }
        [DataMember] public string ExtensionTypeName { get; set; }
    }
}
