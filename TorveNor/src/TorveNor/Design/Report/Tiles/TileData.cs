using System.Runtime.Serialization;

namespace TorveNor.Design.Report.Tiles
{
    /// <summary>A value of a report row in its text output: Title is its column's title, Name the value as shown, Data the value itself, TileDataType the column's type.</summary>
    [DataContract]
    public class TileData
    {
        [DataMember] public string Title { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string Data { get; set; }
        [DataMember] public string TileDataType { get; set; }
    }
}
