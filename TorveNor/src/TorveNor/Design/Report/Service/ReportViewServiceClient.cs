using TorveNor.Design.Report.Matrix;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Report.Service
{
    public class ReportViewServiceClient : ServiceClient<IReportViewService>
    {
        public ReportViewContext BuildReportViewInfo(AbstractUserContext userContext, string reportId, string folderId, string oldReportContextId, string snapShotName, ReportViewConfiguration configuration, int pageIndex, ReportTextOutputType outputType) { return Call(s => s.BuildReportViewInfo(userContext, reportId, folderId, oldReportContextId, snapShotName, configuration, pageIndex, outputType)); }
        public ReportViewContext UpdateReportViewInfo(AbstractUserContext userContext, string reportContextId, ReportViewConfiguration configuration, int pageIndex, ReportTextOutputType outputType) { return Call(s => s.UpdateReportViewInfo(userContext, reportContextId, configuration, pageIndex, outputType)); }
        public ReportViewContext RefreshReportData(AbstractUserContext userContext, string reportContextId, ReportViewConfiguration configuration, int pageIndex, ReportTextOutputType outputType) { return Call(s => s.RefreshReportData(userContext, reportContextId, configuration, pageIndex, outputType)); }
        public ReportViewContext LoadReportIntersectionData(AbstractUserContext userContext, string reportContextId, int pageIndex, ReportTextOutputType outputType, IntersectionData intersection, bool useMatrix) { return Call(s => s.LoadReportIntersectionData(userContext, reportContextId, pageIndex, outputType, intersection, useMatrix)); }
        public Output ComputeReportViewInfoMatrix(AbstractUserContext userContext, string reportContextId) { return Call(s => s.ComputeReportViewInfoMatrix(userContext, reportContextId)); }
        public Output ComputeFilteredReportViewInfoMatrix(AbstractUserContext userContext, string reportContextId, string searchText) { return Call(s => s.ComputeFilteredReportViewInfoMatrix(userContext, reportContextId, searchText)); }
        public ReportViewResult LoadReportRawData(AbstractUserContext userContext, string reportId, string folderId) { return Call(s => s.LoadReportRawData(userContext, reportId, folderId)); }
        public void SaveReport(AbstractUserContext userContext, string reportContextId, ReportViewConfiguration configuration) { Call(s => s.SaveReport(userContext, reportContextId, configuration)); }
        public ReportViewContext SaveReportAs(AbstractUserContext userContext, string reportContextId, string name, ReportViewConfiguration configuration, bool shared) { return Call(s => s.SaveReportAs(userContext, reportContextId, name, configuration, shared)); }
    }
}
