using System.Runtime.Serialization;

namespace TorveNor.Design.Report.Matrix
{
    /// <summary>The cell where a row and a column heading meet: its value and how many data rows it sums.</summary>
    [DataContract]
    public class IntersectionData
    {
        [DataMember] public string Id { get; set; }
        [DataMember] public DataDimension Row { get; set; }
        [DataMember] public DataDimension Column { get; set; }
        [DataMember] public decimal? ComputedValue { get; set; }
        [DataMember] public long DataRowCount { get; set; }
    }
}
