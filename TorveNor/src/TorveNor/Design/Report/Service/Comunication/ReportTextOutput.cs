using System.Runtime.Serialization;
using TorveNor.Design.Report.Tiles;

namespace TorveNor.Design.Report.Service.Comunication
{
    /// <summary>One row of a report as text (or rich text, the blurb): its text, its values as tile data and the entity its actions act on.</summary>
    [DataContract]
    public class ReportTextOutput
    {
        [DataMember] public string ItemText { get; set; }
        [DataMember] public TileData[] TileDataList { get; set; }
        [DataMember] public EntityReportAction[] Actions { get; set; }
    }
}
