/*
 * A WCF service contract with three report-designer operations. Each takes the caller's user
 * context plus a report context id or a report id; ReportServiceClient forwards its calls to it.
 */
using System.ServiceModel;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Report.Service
{
    /// <summary>The report designer's service; only the operations the portal calls.</summary>
    [ServiceContract]
    public interface IReportService
    {
        [OperationContract]
        ReportFieldInfo[] GetColumnsForReport(AbstractUserContext userContext, string reportContextId);

        [OperationContract]
        string[] GetReportExampleQueryParameters(AbstractUserContext userContext, string reportId);

        [OperationContract]
        TorveNor.Design.Flow.Mapping.DataDescription[] GetDataDescriptions(AbstractUserContext userContext, string reportContextId, string path);
    }
}
