/*
 * A typed client for IReportViewService, where every public method is a one-line pass-through.
 * Each method hands the inherited Call helper a lambda that invokes the same-named service
 * operation with its arguments unchanged. Value-returning methods return what Call yields, and
 * void methods ignore any result. Most operations take a user context plus a string report context
 * id, so the caller keeps that id between calls. The two overloads at the end add no service
 * operation of their own. They fill in page 0 and HTML output and then delegate to the full
 * signatures.
 */
using System;
using TorveNor.Design.Report.Calendar;
using TorveNor.Design.Report.Matrix;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.Design.Report.Tiles;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Report.Service
{
    /// <summary>
    /// The generic argument IReportViewService sets the type of the s parameter in every lambda
    /// below, so each operation name must exist on that interface for the class to compile.
    /// </summary>
    public class ReportViewServiceClient : ServiceClient<IReportViewService>
    {
        /// <summary>
        /// This is the full form that the six-argument overload further down delegates to.
        /// pageIndex and outputType reach the service exactly as given, with no range check here.
        /// </summary>
        public ReportViewContext BuildReportViewInfo(AbstractUserContext userContext, string reportId, string folderId, string oldReportContextId, string snapShotName, ReportViewConfiguration configuration, int pageIndex, ReportTextOutputType outputType) { return Call(s => s.BuildReportViewInfo(userContext, reportId, folderId, oldReportContextId, snapShotName, configuration, pageIndex, outputType)); }
        /// <summary>
        /// Unlike BuildReportViewInfo, this method takes a reportName instead of a snapshot name,
        /// and it has no page index or output type.
        /// </summary>
        public ReportViewContext BuildMatrixViewInfo(AbstractUserContext userContext, string reportId, string folderId, string oldReportContextId, string reportName, ReportViewConfiguration configuration) { return Call(s => s.BuildMatrixViewInfo(userContext, reportId, folderId, oldReportContextId, reportName, configuration)); }
        public ReportViewContext UpdateReportViewInfo(AbstractUserContext userContext, string reportContextId, ReportViewConfiguration configuration, int pageIndex, ReportTextOutputType outputType) { return Call(s => s.UpdateReportViewInfo(userContext, reportContextId, configuration, pageIndex, outputType)); }
        public ReportViewInfo GetReportViewInfo(AbstractUserContext userContext, string reportId) { return Call(s => s.GetReportViewInfo(userContext, reportId)); }
        /// <summary>
        /// This method returns a ReportViewResult rather than a ReportViewContext. Callers that
        /// need the updated context should use RefreshReportData or UpdateReportViewInfo instead.
        /// </summary>
        public ReportViewResult LoadReportData(AbstractUserContext userContext, string reportContextId, int pageIndex, ReportTextOutputType outputType) { return Call(s => s.LoadReportData(userContext, reportContextId, pageIndex, outputType)); }
        public ReportViewContext RefreshReportData(AbstractUserContext userContext, string reportContextId, ReportViewConfiguration configuration, int pageIndex, ReportTextOutputType outputType) { return Call(s => s.RefreshReportData(userContext, reportContextId, configuration, pageIndex, outputType)); }
        /// <summary>
        /// useMatrix is optional. A C# default value is inserted at the call site, so callers that
        /// omit it send false to the service.
        /// </summary>
        public ReportViewContext LoadReportIntersectionData(AbstractUserContext userContext, string reportContextId, int pageIndex, ReportTextOutputType outputType, IntersectionData intersection, bool useMatrix = false) { return Call(s => s.LoadReportIntersectionData(userContext, reportContextId, pageIndex, outputType, intersection, useMatrix)); }
        /// <summary>
        /// maxItemsPerDay is nullable, and null is forwarded unchanged. The start and end dates are
        /// passed through without any ordering check.
        /// </summary>
        public CalendarItem[] GetCalendarForCalendarSummary(AbstractUserContext userContext, string reportContextId, DateTime start, DateTime end, int? maxItemsPerDay) { return Call(s => s.GetCalendarForCalendarSummary(userContext, reportContextId, start, end, maxItemsPerDay)); }
        public ReportViewContext DrillCalendar(AbstractUserContext userContext, string reportContextId, DateTime start, DateTime end, ReportTextOutputType outputType) { return Call(s => s.DrillCalendar(userContext, reportContextId, start, end, outputType)); }
        public Output ComputeReportViewInfoMatrix(AbstractUserContext userContext, string reportContextId) { return Call(s => s.ComputeReportViewInfoMatrix(userContext, reportContextId)); }
        public Output ComputeFilteredReportViewInfoMatrix(AbstractUserContext userContext, string reportContextId, string searchText) { return Call(s => s.ComputeFilteredReportViewInfoMatrix(userContext, reportContextId, searchText)); }
        /// <summary>
        /// The void methods use the lambda form without a return statement. Any value the service
        /// call produces is discarded, and only a thrown exception tells the caller that something
        /// failed.
        /// </summary>
        public void HideMatrixDimensionByName(AbstractUserContext userContext, string reportContextId, string dimensionId, string dimensionName, bool isRowDimension) { Call(s => s.HideMatrixDimensionByName(userContext, reportContextId, dimensionId, dimensionName, isRowDimension)); }
        /// <summary>
        /// This takes the same argument set as HideMatrixDimensionByName, so a call here with
        /// identical arguments addresses the same dimension.
        /// </summary>
        public void ShowMatrixDimensionByName(AbstractUserContext userContext, string reportContextId, string dimensionId, string dimensionName, bool isRowDimension) { Call(s => s.ShowMatrixDimensionByName(userContext, reportContextId, dimensionId, dimensionName, isRowDimension)); }
        public ReportFieldInfo[] GetFields(AbstractUserContext userContext, string reportContextId) { return Call(s => s.GetFields(userContext, reportContextId)); }
        public AbstractDimension[] GetDimensionsForType(AbstractUserContext userContext, string typeName) { return Call(s => s.GetDimensionsForType(userContext, typeName)); }
        /// <summary>
        /// This is keyed by reportId and folderId rather than by a report context id, so it needs
        /// no earlier build call.
        /// </summary>
        public ReportViewResult LoadReportRawData(AbstractUserContext userContext, string reportId, string folderId) { return Call(s => s.LoadReportRawData(userContext, reportId, folderId)); }
        /// <summary>
        /// SaveReport returns nothing, whereas SaveReportAs returns a ReportViewContext. The second
        /// method is the one to use when the caller needs the context of the newly named report.
        /// </summary>
        public void SaveReport(AbstractUserContext userContext, string reportContextId, ReportViewConfiguration configuration) { Call(s => s.SaveReport(userContext, reportContextId, configuration)); }
        public ReportViewContext SaveReportAs(AbstractUserContext userContext, string reportContextId, string name, ReportViewConfiguration configuration, bool shared) { return Call(s => s.SaveReportAs(userContext, reportContextId, name, configuration, shared)); }
        public void SaveReportViewSnapshot(AbstractUserContext userContext, string reportContextId, string snapShotName) { Call(s => s.SaveReportViewSnapshot(userContext, reportContextId, snapShotName)); }
        /// <summary>
        /// The result is the service's boolean answer returned as is, for example to check for a
        /// snapshot name before calling SaveReportViewSnapshot.
        /// </summary>
        public bool ReportViewSnapshotExists(AbstractUserContext userContext, string reportContextId, string snapShotName) { return Call(s => s.ReportViewSnapshotExists(userContext, reportContextId, snapShotName)); }
        public void AddReportToFavorites(AbstractUserContext userContext, string reportId) { Call(s => s.AddReportToFavorites(userContext, reportId)); }
        public void RemoveReportFromFavorites(AbstractUserContext userContext, string reportId) { Call(s => s.RemoveReportFromFavorites(userContext, reportId)); }
        public string BuildRuntimeEditContext(AbstractUserContext userContext, string reportContextId) { return Call(s => s.BuildRuntimeEditContext(userContext, reportContextId)); }
        public ReportForTree[] GetFolderReportsForTree(AbstractUserContext userContext, string parentFolderId) { return Call(s => s.GetFolderReportsForTree(userContext, parentFolderId)); }
        /// <summary>
        /// The three flags and the id arguments are forwarded as a group. This client applies no
        /// defaults or validation to them.
        /// </summary>
        public ReportForTree[] GetReportsForTree(AbstractUserContext userContext, string defaultReportId, string defaultFolderId, string currentFolderId, bool showDefaultReportList, bool includeCurrentFolder, bool includeFavorites) { return Call(s => s.GetReportsForTree(userContext, defaultReportId, defaultFolderId, currentFolderId, showDefaultReportList, includeCurrentFolder, includeFavorites)); }
            public Tile[] GetTiles(AbstractUserContext userContext, string reportContextId) { return Call(s => s.GetTiles(userContext, reportContextId)); }
        public ReportViewContext LoadReportTileData(AbstractUserContext userContext, string reportContextId, int pageIndex, ReportTextOutputType outputType, string tileId, string searchText) { return Call(s => s.LoadReportTileData(userContext, reportContextId, pageIndex, outputType, tileId, searchText)); }
        public TorveNor.Design.Report.Matrix.IntersectionTemplate.TableTemplate LoadTableTemplate(AbstractUserContext userContext, string reportContextId, bool isSummaryTemplate) { return Call(s => s.LoadTableTemplate(userContext, reportContextId, isSummaryTemplate)); }
            /// <summary>
            /// There is no optional-parameter default on the eight-argument version, so a
            /// six-argument call resolves to this overload. It forwards page 0 and
            /// ReportTextOutputType.Html, and the call still goes through Call only once.
            /// </summary>
            public ReportViewContext BuildReportViewInfo(AbstractUserContext userContext, string reportId, string folderId, string oldReportContextId, string snapShotName, ReportViewConfiguration configuration) { return BuildReportViewInfo(userContext, reportId, folderId, oldReportContextId, snapShotName, configuration, 0, ReportTextOutputType.Html); }
        /// <summary>
        /// Like the overload above, this fixes pageIndex to 0 and the output to Html, then reuses
        /// the full UpdateReportViewInfo method.
        /// </summary>
        public ReportViewContext UpdateReportViewInfo(AbstractUserContext userContext, string reportContextId, ReportViewConfiguration configuration) { return UpdateReportViewInfo(userContext, reportContextId, configuration, 0, ReportTextOutputType.Html); }
    }
}
