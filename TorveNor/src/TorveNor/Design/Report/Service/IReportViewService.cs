using System.ServiceModel;
using TorveNor.Design.Report.Matrix;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Report.Service
{
    /// <summary>Runs reports for the portal: builds a report's view (rows of a page, sub-totals, matrix), changes and saves it.</summary>
    [ServiceContract]
    public interface IReportViewService
    {
        [OperationContract]
        ReportViewContext BuildReportViewInfo(AbstractUserContext userContext, string reportId, string folderId, string oldReportContextId, string snapShotName, ReportViewConfiguration configuration, int pageIndex, ReportTextOutputType outputType);

        [OperationContract]
        ReportViewContext UpdateReportViewInfo(AbstractUserContext userContext, string reportContextId, ReportViewConfiguration configuration, int pageIndex, ReportTextOutputType outputType);

        [OperationContract]
        ReportViewContext RefreshReportData(AbstractUserContext userContext, string reportContextId, ReportViewConfiguration configuration, int pageIndex, ReportTextOutputType outputType);

        [OperationContract]
        ReportViewContext LoadReportIntersectionData(AbstractUserContext userContext, string reportContextId, int pageIndex, ReportTextOutputType outputType, IntersectionData intersection, bool useMatrix);

        [OperationContract]
        Output ComputeReportViewInfoMatrix(AbstractUserContext userContext, string reportContextId);

        [OperationContract]
        Output ComputeFilteredReportViewInfoMatrix(AbstractUserContext userContext, string reportContextId, string searchText);

        [OperationContract]
        ReportViewResult LoadReportRawData(AbstractUserContext userContext, string reportId, string folderId);

        [OperationContract]
        void SaveReport(AbstractUserContext userContext, string reportContextId, ReportViewConfiguration configuration);

        [OperationContract]
        ReportViewContext SaveReportAs(AbstractUserContext userContext, string reportContextId, string name, ReportViewConfiguration configuration, bool shared);
    }
}
