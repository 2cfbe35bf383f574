using System.Runtime.Serialization;

namespace TorveNor.Design.Flow.CoreSteps.Metro
{
    /// <summary>A flow's tile result: the entity it stands for and how the tile shows (a <see cref="TileLabel"/>).</summary>
    [DataContract]
    [KnownType(typeof(TileLabel))]
    public class TileReturn
    {
        [DataMember] public string EntityId { get; set; }
        [DataMember] public string EntityTypeName { get; set; }
        [DataMember] public object TileDetails { get; set; }
    }
}
