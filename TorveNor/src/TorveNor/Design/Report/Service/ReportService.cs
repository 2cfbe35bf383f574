using System.ServiceModel;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Report.Service
{
    /// <summary>The report designer's service: the fields a report view's data source offers as columns.</summary>
    [AutoRegisterService("ReportService", typeof(IReportService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class ReportService : IReportService
    {
        public static readonly ReportService Instance = new ReportService();

        public ReportFieldInfo[] GetColumnsForReport(AbstractUserContext userContext, string reportContextId)
        {
            return ReportViewService.Instance.GetFields(userContext, reportContextId);
        }
    }
}
