using System.Runtime.Serialization;

namespace TorveNor.Design.Report.Matrix.IntersectionTemplate
{
    /// <summary>The layout grid a report's cells view is drawn in.</summary>
    [DataContract]
    public class TableTemplate
    {
        /// <summary>Space between neighbouring cells.</summary>
        [DataMember] public double PaddingLeft { get; set; }
        [DataMember] public double PaddingTop { get; set; }
        [DataMember] public double PaddingRight { get; set; }
        [DataMember] public double PaddingBottom { get; set; }
        [DataMember] public CellTemplate[] Cells { get; set; }
        /// <summary>Rows and columns given a size or a behaviour when all their cells are empty.</summary>
        [DataMember] public TableSlotInfo[] ConfiguredRows { get; set; }
        [DataMember] public TableSlotInfo[] ConfiguredColumns { get; set; }
    }
}
