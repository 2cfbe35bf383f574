using System.Runtime.Serialization;

namespace TorveNor.Design.Report.Matrix
{
    /// <summary>A matrix's result: its top row and column headings and the cells where they meet.</summary>
    [DataContract]
    public class Output
    {
        [DataMember] public DataDimension[] Rows { get; set; }
        [DataMember] public DataDimension[] Columns { get; set; }
        [DataMember] public IntersectionData[] IntersectionData { get; set; }
    }
}
