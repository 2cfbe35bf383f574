using System.Runtime.Serialization;

namespace TorveNor.Design.Report.Matrix.IntersectionTemplate
{
    /// <summary>A cell of a table template: its place, span, style and the items drawn in it.</summary>
    [DataContract]
    public class CellTemplate
    {
        [DataMember] public int Row { get; set; }
        [DataMember] public int Column { get; set; }
        [DataMember] public int RowSpan { get; set; }
        [DataMember] public int ColumnSpan { get; set; }
        [DataMember] public SpanBehavior RowSpanBehavior { get; set; }
        [DataMember] public SpanBehavior ColumnSpanBehavior { get; set; }
        /// <summary>What becomes of the cell when its fields have no value.</summary>
        [DataMember] public CellBehavior NullValueBehavior { get; set; }
        [DataMember] public CellTemplateStyle Style { get; set; }
        [DataMember] public CellDataTemplate[] Items { get; set; }
    }
}
