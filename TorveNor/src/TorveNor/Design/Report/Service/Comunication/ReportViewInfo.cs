using System.Runtime.Serialization;

namespace TorveNor.Design.Report.Service.Comunication
{
    /// <summary>The view of a stored report that the report view service builds (ReportId names its report).</summary>
    [DataContract]
    public class ReportViewInfo : ReportViewContext
    {
    }
}
