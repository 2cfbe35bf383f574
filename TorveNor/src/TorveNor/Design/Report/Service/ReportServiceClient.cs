/*
 * A client for the report designer service. Each method hands its arguments unchanged to the
 * matching IReportService operation through the inherited Call helper and returns that operation's
 * result. No value is checked or changed on the way.
 */
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Report.Service
{
    public class ReportServiceClient : ServiceClient<IReportService>
    {
        public ReportFieldInfo[] GetColumnsForReport(AbstractUserContext userContext, string reportContextId) { return Call(s => s.GetColumnsForReport(userContext, reportContextId)); }
        public TorveNor.Design.Flow.Mapping.DataDescription[] GetDataDescriptions(AbstractUserContext userContext, string reportContextId, string path) { return Call(s => s.GetDataDescriptions(userContext, reportContextId, path)); }
        public string[] GetReportExampleQueryParameters(AbstractUserContext userContext, string reportId) { return Call(s => s.GetReportExampleQueryParameters(userContext, reportId)); }
    }
}
