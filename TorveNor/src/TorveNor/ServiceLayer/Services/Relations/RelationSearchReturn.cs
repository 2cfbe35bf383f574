using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Relations
{
    /// <summary>What a search of the relation kinds found.</summary>
    [DataContract]
    public class RelationSearchReturn
    {
        [DataMember] public RelationIdentifier[] RelationIdentifiers { get; set; }
    }
}
