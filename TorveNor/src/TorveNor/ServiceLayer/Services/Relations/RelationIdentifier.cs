using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Relations
{
    /// <summary>A relation kind found by a search, by its name.</summary>
    [DataContract]
    public class RelationIdentifier
    {
        [DataMember] public string Name { get; set; }
    }
}
