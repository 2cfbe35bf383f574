using System.Runtime.Serialization;
using TorveNor.Design.Report.Matrix.IntersectionTemplate;

namespace TorveNor.Design.Report.Service.Comunication
{
    /// <summary>A report's rows laid out in its cell template (the "Layout Based View").</summary>
    [DataContract]
    public class ReportCells
    {
        [DataMember] public TableTemplate Template { get; set; }
        [DataMember] public ReportCellOutput[] Cells { get; set; }
    }
}
