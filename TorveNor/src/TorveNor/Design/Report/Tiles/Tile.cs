using System.Runtime.Serialization;

namespace TorveNor.Design.Report.Tiles
{
    /// <summary>A tile of a report view: the rows of one entity type (TileType: its short name; Id: its full name) and how many there are.</summary>
    [DataContract]
    public class Tile
    {
        [DataMember] public string Id { get; set; }
        [DataMember] public string TileType { get; set; }
        [DataMember] public int Count { get; set; }
    }
}
