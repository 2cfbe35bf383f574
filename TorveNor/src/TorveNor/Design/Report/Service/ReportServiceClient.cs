using TorveNor.Design.Report.Service.Comunication;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Report.Service
{
    public class ReportServiceClient : ServiceClient<IReportService>
    {
        public ReportFieldInfo[] GetColumnsForReport(AbstractUserContext userContext, string reportContextId) { return Call(s => s.GetColumnsForReport(userContext, reportContextId)); }
    }
}
