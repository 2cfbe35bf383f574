using System.Linq;
using System.ServiceModel;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities;

namespace TorveNor.Design.Report.Service
{
    /// <summary>The report designer's service: the fields a report view's data source offers as columns.</summary>
    [AutoRegisterService("ReportService", typeof(IReportService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class ReportService : IReportService
    {
        public static readonly ReportService Instance = new ReportService();

        /// <summary>The public readable properties of the report's entity type.</summary>
        public ReportFieldInfo[] GetColumnsForReport(AbstractUserContext userContext, string reportContextId)
        {
            return TypeUtilities.FindTypeByFullName(ReportViewService.GetDefinition(reportContextId).EntityTypeName).GetProperties()
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                .Select(p => new ReportFieldInfo { FieldName = p.Name, DisplayName = p.Name }).ToArray();
        }
    }
}
