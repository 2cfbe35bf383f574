using System.Runtime.Serialization;

namespace TorveNor.Design.Report.Matrix.IntersectionTemplate
{
    /// <summary>A configured row or column of a table template (Index): its size (null: Auto) and behaviour.</summary>
    [DataContract]
    public class TableSlotInfo
    {
        [DataMember] public int Index { get; set; }
        [DataMember] public double? Width { get; set; }
        [DataMember] public double? Height { get; set; }
        [DataMember] public TableSlotBehavior NullValueBehavior { get; set; }
    }
}
