/*
 * The WCF contract the portal uses to run reports. Most operations name an open report view by the
 * context id that an opening call such as BuildReportViewInfo returns, so an opening call must
 * come first. Later calls read or change that view's rows, paging, matrix, calendar, tiles and
 * saved state. Operations that take a report id work on the stored report directly.
 */
using System;
using System.ServiceModel;
using TorveNor.Design.Report.Calendar;
using TorveNor.Design.Report.Matrix;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.Design.Report.Tiles;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Report.Service
{
    /// <summary>Runs reports for the portal: builds a report's view (rows of a page, sub-totals, matrix), changes and saves it.</summary>
    [ServiceContract]
    public interface IReportViewService
    {
        /// <summary>
        /// Opens a view of a stored report. Passing an old context id reuses that id, and a
        /// snapshot name makes the view show the snapshot's rows instead of live data. pageIndex is
        /// zero-based.
        /// </summary>
        [OperationContract]
        ReportViewContext BuildReportViewInfo(AbstractUserContext userContext, string reportId, string folderId, string oldReportContextId, string snapShotName, ReportViewConfiguration configuration, int pageIndex, ReportTextOutputType outputType);

        [OperationContract]
        ReportViewContext BuildMatrixViewInfo(AbstractUserContext userContext, string reportId, string folderId, string oldReportContextId, string reportName, ReportViewConfiguration configuration);

        /// <summary>
        /// Merges the given configuration into the open view's configuration and reruns the view;
        /// RefreshReportData does the same.
        /// </summary>
        [OperationContract]
        ReportViewContext UpdateReportViewInfo(AbstractUserContext userContext, string reportContextId, ReportViewConfiguration configuration, int pageIndex, ReportTextOutputType outputType);

        [OperationContract]
        ReportViewInfo GetReportViewInfo(AbstractUserContext userContext, string reportId);

        /// <summary>
        /// Reruns the view with its current configuration and returns only the rows of the page.
        /// </summary>
        [OperationContract]
        ReportViewResult LoadReportData(AbstractUserContext userContext, string reportContextId, int pageIndex, ReportTextOutputType outputType);

        [OperationContract]
        ReportViewContext RefreshReportData(AbstractUserContext userContext, string reportContextId, ReportViewConfiguration configuration, int pageIndex, ReportTextOutputType outputType);

        /// <summary>
        /// Opens a new view limited to the rows behind one cell. useMatrix chooses the matrix's row
        /// and column headings instead of the group sub-total headings.
        /// </summary>
        [OperationContract]
        ReportViewContext LoadReportIntersectionData(AbstractUserContext userContext, string reportContextId, int pageIndex, ReportTextOutputType outputType, IntersectionData intersection, bool useMatrix);

        /// <summary>
        /// Dates are compared by day only, with both ends included; a null maxItemsPerDay means no
        /// per-day limit.
        /// </summary>
        [OperationContract]
        CalendarItem[] GetCalendarForCalendarSummary(AbstractUserContext userContext, string reportContextId, DateTime start, DateTime end, int? maxItemsPerDay);

        [OperationContract]
        ReportViewContext DrillCalendar(AbstractUserContext userContext, string reportContextId, DateTime start, DateTime end, ReportTextOutputType outputType);

        /// <summary>
        /// Computes the matrix and keeps it on the view. The filtered variant applies its search
        /// text for that one call without storing it.
        /// </summary>
        [OperationContract]
        Output ComputeReportViewInfoMatrix(AbstractUserContext userContext, string reportContextId);

        [OperationContract]
        Output ComputeFilteredReportViewInfoMatrix(AbstractUserContext userContext, string reportContextId, string searchText);

        /// <summary>
        /// Hidden ids persist on the view and filter every later matrix result, including the
        /// headings nested below the hidden one.
        /// </summary>
        [OperationContract]
        void HideMatrixDimensionByName(AbstractUserContext userContext, string reportContextId, string dimensionId, string dimensionName, bool isRowDimension);

        [OperationContract]
        void ShowMatrixDimensionByName(AbstractUserContext userContext, string reportContextId, string dimensionId, string dimensionName, bool isRowDimension);

        [OperationContract]
        ReportFieldInfo[] GetFields(AbstractUserContext userContext, string reportContextId);

        [OperationContract]
        AbstractDimension[] GetDimensionsForType(AbstractUserContext userContext, string typeName);

        /// <summary>
        /// Reads the stored report with its saved configuration and no paging, without opening a
        /// view.
        /// </summary>
        [OperationContract]
        ReportViewResult LoadReportRawData(AbstractUserContext userContext, string reportId, string folderId);

        [OperationContract]
        void SaveReport(AbstractUserContext userContext, string reportContextId, ReportViewConfiguration configuration);

        /// <summary>
        /// Stores a copy under a new name and returns a newly opened view of it; a shared copy has
        /// no owner.
        /// </summary>
        [OperationContract]
        ReportViewContext SaveReportAs(AbstractUserContext userContext, string reportContextId, string name, ReportViewConfiguration configuration, bool shared);

        [OperationContract]
        void SaveReportViewSnapshot(AbstractUserContext userContext, string reportContextId, string snapShotName);

        [OperationContract]
        bool ReportViewSnapshotExists(AbstractUserContext userContext, string reportContextId, string snapShotName);

        [OperationContract]
        void AddReportToFavorites(AbstractUserContext userContext, string reportId);

        [OperationContract]
        void RemoveReportFromFavorites(AbstractUserContext userContext, string reportId);

        /// <summary>
        /// Returns an edit context over the view's live configuration object.
        /// </summary>
        [OperationContract]
        string BuildRuntimeEditContext(AbstractUserContext userContext, string reportContextId);

        [OperationContract]
        ReportForTree[] GetFolderReportsForTree(AbstractUserContext userContext, string parentFolderId);

        /// <summary>
        /// Each flag adds one top-level node: the default report, the default folder's reports, the
        /// current folder's reports, the caller's favorites.
        /// </summary>
        [OperationContract]
        ReportForTree[] GetReportsForTree(AbstractUserContext userContext, string defaultReportId, string defaultFolderId, string currentFolderId, bool showDefaultReportList, bool includeCurrentFolder, bool includeFavorites);

        [OperationContract]
        Tile[] GetTiles(AbstractUserContext userContext, string reportContextId);

        /// <summary>
        /// tileId is an entity type's full name, the same string GetTiles puts in each tile's Id.
        /// </summary>
        [OperationContract]
        ReportViewContext LoadReportTileData(AbstractUserContext userContext, string reportContextId, int pageIndex, ReportTextOutputType outputType, string tileId, string searchText);

        [OperationContract]
        TorveNor.Design.Report.Matrix.IntersectionTemplate.TableTemplate LoadTableTemplate(AbstractUserContext userContext, string reportContextId, bool isSummaryTemplate);
    }
}
