using System.Runtime.Serialization;

namespace TorveNor.Design.Report.Service.Comunication
{
    /// <summary>What a report designer's editor offers: the view's fields and, when previewed, its calculated fields.</summary>
    [DataContract]
    public class DesignReportContext : BaseReportContext
    {
        [DataMember] public ReportFieldInfo[] AvailableFields { get; set; }
        [DataMember] public ReportPreview Preview { get; set; }
    }
}
