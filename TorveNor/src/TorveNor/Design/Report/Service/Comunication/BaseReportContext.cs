using System.Runtime.Serialization;

namespace TorveNor.Design.Report.Service.Comunication
{
    /// <summary>The report view (its context id) a designer's editor works on.</summary>
    [DataContract]
    public class BaseReportContext
    {
        [DataMember] public string ReportContextID { get; set; }
    }
}
