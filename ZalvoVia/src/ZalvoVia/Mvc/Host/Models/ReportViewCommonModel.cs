/*
 * Defines the view models for the report viewer: ReportViewCommonModel pairs a ReportContextInfo
 * with a new ReportViewerModel and the part it was built from, and the classes derived from
 * ReportIdModel carry report, folder and instance ids plus request options. ReportContextInfo
 * wraps a ReportViewContext and can be built from a report viewer part, a matrix part, another
 * ReportContextInfo or an existing context. Its properties read through the context, its
 * Configuration and its ReportViewResult. When a link in that chain is null they return null,
 * zero, false or an empty array, and setters do nothing.
 */
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.ServiceLayer.Services.ContextData;
using Welnotec.Components.Page.Matrix;
using Welnotec.Components.Page.ReportViewer;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ZalvoVia.Mvc.Host.Models
{
    /// <summary>
    /// Each constructor builds its ReportContextInfo from the given part, creates an empty
    /// ReportViewerModel, and stores the part in the matching property; the other part property
    /// stays null.
    /// </summary>
    public class ReportViewCommonModel
    {
        ReportContextInfo reportContextInfo;
        ReportViewerModel reportViewerModel;

        public ReportViewCommonModel(ReportViewerPart rvsp)
        {
            // This binds to the ReportContextInfo(ReportViewerPart) overload, not the typed
            // component model one, so paging and column options are copied from rvsp.
            ReportContextInfo = new ReportContextInfo(rvsp);
            ReportViewerModel = new ReportViewerModel();
            ReportViewerPart = rvsp;

        }
        public ReportViewCommonModel(MatrixPart matrixPart)
        {
            ReportContextInfo = new ReportContextInfo(matrixPart);
            ReportViewerModel = new ReportViewerModel();
            MatrixPart = matrixPart;
        }

        public ReportContextInfo ReportContextInfo
        {
            get { return reportContextInfo; }
            set { reportContextInfo = value; }
        }

        public ReportViewerModel ReportViewerModel
        {
            get { return reportViewerModel; }
            set { reportViewerModel = value; }
        }

        public ReportViewerPart ReportViewerPart { get; set; }

        public MatrixPart MatrixPart { get; set; }
    }

    /// <summary>
    /// Base of the id-carrying request models below; its ids are plain strings with no checks, so
    /// any of them may be null or empty.
    /// </summary>
    public class ReportIdModel
    {
        public string InstanceId { get; set; }
        public string ReportId { get; set; }
        public string FolderId { get; set; }
        public string DefaultReportId { get; set; }
        public string DefaultFolderId { get; set; }

        public String ComponentId { get; set; }

        public String ReportContextId { get; set; }

    }

    public class PrintIdModel : ReportIdModel
    {
        public string PageId { get; set; }
        public string PrintingPageName { get; set; }

        public string CurrentPageName { get; set; }

        public bool IsPage { get; set; }

        public bool IsMatrixPart { get; set; }

    }

    /// <summary>
    /// ReportTextOutputType is an enum here, while LoadReportDataModel carries its output type as a
    /// string.
    /// </summary>
    public class ReportCompactModel : ReportIdModel
    {
        public string ReportViewerPart { get; set; }

        public bool IsDrillDown { get; set; }

        public ReportTextOutputType ReportTextOutputType { get; set; }

        public string SortBy { get; set; }

        public string GroupBy { get; set; }

        public string FilterBy { get; set; }

        public string Columns { get; set; }

        public bool ShouldLoadTree { get; set; }

        public bool ResetConfiguration { get; set; }

    }

    /// <summary>
    /// Every part-based constructor creates a fresh ReportViewContext whose configuration takes its
    /// culture from CultureInfo.CurrentUICulture.Name at construction time.
    /// </summary>
    public class ReportContextInfo
    {
        /// <summary>
        /// These are public fields, not properties; only the part-based constructors set them, and
        /// the copy and context constructors leave both null.
        /// </summary>
        public ReportViewerPart ReportViewerSilverPart;
        public MatrixPart MatrixSilverPart;
        /// <summary>
        /// These flags live only on this object and are never written into ReportViewContext, so
        /// they do not carry over in the copy constructor.
        /// </summary>
        bool _isLoading;
        ReportViewContext _reportContext;

        bool _IsSourceSet;
        bool _usePageContextParameters;

        public ReportContextInfo(Areas.HtmlPage.Models.TypedSilverlightComponentModel<ReportViewerPart> rvsp)
        {
            // A null model yields a default part; otherwise the part comes from TypedComponent.
            ReportViewerSilverPart = rvsp == null ? new ReportViewerPart() : rvsp.TypedComponent;

            ReportViewContext = new ReportViewContext();
            // Only the culture is set here; unlike the ReportViewerPart overload, paging, rows per
            // page and column options are not copied from the part.
            ReportViewContext.Configuration = new ReportViewConfiguration() { CultureName = CultureInfo.CurrentUICulture.Name };
            
            // FolderId is copied only when a model is given; a null model leaves the context's
            // default folder.
            if (rvsp != null)
            {
                ReportViewContext.FolderId = rvsp.FolderId;
            }
        }

        public ReportContextInfo(ReportViewerPart rvsp)
        {
            // A null part becomes a new default part, so the reads of UsePaging, CanAddColumns and
            // RowsPerPage below never dereference null.
            ReportViewerSilverPart = rvsp == null ? new ReportViewerPart() : rvsp;

            ReportViewContext = new ReportViewContext();
            ReportViewContext.Configuration = new ReportViewConfiguration() { CultureName = CultureInfo.CurrentUICulture.Name, UsePaging = ReportViewerSilverPart.UsePaging };
            
            // This goes through the CanAddColumns setter into Configuration and only when the part
            // has a value; otherwise the configuration keeps its own value.
            if (ReportViewerSilverPart.CanAddColumns != null)
            {
                CanAddColumns = ReportViewerSilverPart.CanAddColumns;
            }
            // Rows per page is taken only when paging is on; for example, UsePaging false with
            // RowsPerPage 50 leaves the configuration's RowsPerPage untouched.
            if (ReportViewContext.Configuration.UsePaging == true)
                ReportViewContext.Configuration.RowsPerPage = ReportViewerSilverPart.RowsPerPage;
        }

        public ReportContextInfo(MatrixPart matrixPart)
        {
            // A null matrix part is replaced with a new one so the initializer below can read its
            // settings.
            MatrixSilverPart = matrixPart ?? new MatrixPart();

            ReportViewContext = new ReportViewContext();
            ReportViewContext.Configuration = new ReportViewConfiguration() { CultureName = CultureInfo.CurrentUICulture.Name };

            // ShowExportButton maps false to OptionShowMode.None. True maps to the enum's zero
            // value, not to a named member.
            ReportViewerSilverPart = new ReportViewerPart()
            {
                HideSilverpartHeader = !MatrixSilverPart.ShowSilverpartHeader,
                SaveGridSettingsMode = SettingsSaveMode.No,
                KeepSearchOpen = MatrixSilverPart.KeepSearchOpen,
                AllowReportSelection = true,
                DataDrillView = MatrixSilverPart.DataDrillView,
                NoDataMessage = "No Data To Display",
                DefaultReportID = MatrixSilverPart.ReportId,
                RefreshOnAnyFolderChange = MatrixSilverPart.RefreshOnAnyFolderChange,
                RefreshOnCurrentFolderChange = MatrixSilverPart.RefreshOnCurrentFolderChange,
                RefreshOnContainedEntityChange = MatrixSilverPart.RefreshOnContainedEntityChange,
                RefreshOnTreeChange = MatrixSilverPart.RefreshOnTreeChange,
                RefreshReportByFolder = MatrixSilverPart.RefreshReportByFolder,
                RefreshReportByFolderAndKey = MatrixSilverPart.RefreshReportByFolderAndKey,
                RefreshReportByKey = MatrixSilverPart.RefreshReportByKey,
                RefreshReportKeys = MatrixSilverPart.RefreshReportKeys,
                ReportViews = Views.Matrix,
                ShowExportButton = MatrixSilverPart.ShowExportButton == false ? OptionShowMode.None : 0,
                ShowFiltersMode = MatrixSilverPart.ShowFiltersMode
            };
            
        }

        /// <summary>
        /// Only ContextId, Configuration and FolderId carry over; report id, name, snapshot flag,
        /// results, both part fields and the flags start fresh. rci and rci.ReportViewContext must
        /// be non-null, because ContextId is read directly.
        /// </summary>
        public ReportContextInfo(ReportContextInfo rci)
        {
            ReportViewContext = new ReportViewContext();
            ReportViewContext.ContextId = rci.ReportViewContext.ContextId;
            ReportViewContext.Configuration = rci.Configuration;
            ReportViewContext.FolderId = rci.FolderId;
        }

        /// <summary>
        /// The context is wrapped as given; a null context is allowed, so every getter returns its
        /// fallback and every setter does nothing.
        /// </summary>
        public ReportContextInfo(ReportViewContext context)
        {
            ReportViewContext = context;
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set { _isLoading = value; }
        }

        /// <summary>
        /// This is read-only; a folder is set only by the constructors, directly on the context.
        /// </summary>
        public string FolderId
        {
            get { return ReportViewContext == null ? null : ReportViewContext.FolderId; }
        }

        public string ReportId
        {
            get { return ReportViewContext == null ? null : ReportViewContext.ReportId; }
            set { if (ReportViewContext != null) ReportViewContext.ReportId = value; }
        }

        public string ReportName
        {
            get { return ReportViewContext == null ? null : ReportViewContext.ReportName; }
            set { if (ReportViewContext != null) ReportViewContext.ReportName = value; }
        }

        /// <summary>
        /// Returns ReportName only while the context is a snapshot; otherwise it returns null.
        /// </summary>
        public string SnapshotName
        {
            get { return ReportViewContext != null && ReportViewContext.IsSnapshot ? ReportViewContext.ReportName : null; }
        }

        public bool IsSnapshot
        {
            get { return ReportViewContext == null ? false : ReportViewContext.IsSnapshot; }
            set { if (ReportViewContext != null) ReportViewContext.IsSnapshot = value; }
        }

        public bool IsReportFavorite
        {
            get { return ReportViewContext == null ? false : ReportViewContext.IsFavorite; }
        }

        public ReportViewConfiguration Configuration
        {
            get { return ReportViewContext == null ? null : ReportViewContext.Configuration; }
        }

        public string[] SharedFilters
        {
            // When there is no context, the fallback is a new empty array on each call.
            get { return ReportViewContext == null ? new string[0] : ReportViewContext.SharedFilters; }
        }

        /// <summary>
        /// This and the properties down to FilterValues go through Configuration, so they fall back
        /// when either the context or its configuration is null, and their setters are dropped
        /// then.
        /// </summary>
        public ReportColumnInfo[] Columns
        {
            get { return Configuration == null ? new ReportColumnInfo[0] : Configuration.Columns; }
            set { if (Configuration != null) Configuration.Columns = value; }
        }

        public string[] Groups
        {
            get { return Configuration == null ? new string[0] : Configuration.Groups; }
            set { if (Configuration != null) Configuration.Groups = value; }
        }

        public string[] Sorts
        {
            get { return Configuration == null ? new string[0] : Configuration.Sorts; }
            set { if (Configuration != null) Configuration.Sorts = value; }
        }

        public int? RowsPerPage
        {
            get { return Configuration == null ? null : Configuration.RowsPerPage; }
            set { if (Configuration != null) Configuration.RowsPerPage = value; }
        }

        public bool? CanAddColumns
        {
            // Without a configuration this returns false rather than null, although the configured
            // value itself may be null.
            get { return Configuration == null ? false : Configuration.CanAddColumns; }
            set { if (Configuration != null) Configuration.CanAddColumns = value; }
        }

        public DataPair[] FilterValues
        {
            get { return Configuration == null ? new DataPair[0] : Configuration.FilterValues; }
            set { if (Configuration != null) Configuration.FilterValues = value; }
        }

        /// <summary>
        /// Every forwarding property reads this, so replacing it changes what all of them return.
        /// </summary>
        public ReportViewContext ReportViewContext
        {
            get { return _reportContext; }
            set { _reportContext = value; }
        }
        /// <summary>
        /// ReportViewResult, ReportCells, CellTemplate and Cells form a chain, each returning null
        /// or an empty array when the link before it is null.
        /// </summary>
        public ReportViewResult ReportViewResult
        {
            get { return ReportViewContext == null ? null : ReportViewContext.ReportViewResult; }
        }
        public ReportCells ReportCells
        {
            get { return ReportViewResult == null ? null : ReportViewResult.ReportCells; }
        }
        public TorveNor.Design.Report.Matrix.IntersectionTemplate.TableTemplate CellTemplate
        {
            get { return ReportCells == null ? null : ReportCells.Template; }
        }
        public ReportCellOutput[] Cells
        {
            get { return ReportCells == null ? new ReportCellOutput[0] : ReportCells.Cells; }
        }
        /// <summary>
        /// PageIndex and PageCount come from the context, but RowCount comes from the result, so
        /// RowCount can be 0 while a page count is set.
        /// </summary>
        public int PageIndex
        {
            get { return ReportViewContext == null ? 0 : ReportViewContext.PageIndex; }
        }
        public int PageCount
        {
            get { return ReportViewContext == null ? 0 : ReportViewContext.PageCount; }
        }
        public int RowCount
        {
            get { return ReportViewResult == null ? 0 : ReportViewResult.RowCount; }
        }
        public TorveNor.Design.Report.ChartInfo[] Charts
        {
            get { return ReportViewContext == null ? new TorveNor.Design.Report.ChartInfo[0] : ReportViewContext.Charts; }
        }

        public TorveNor.Design.Report.Calendar.CalendarItem[] CalendarItems
        {
            get { return ReportViewContext == null ? new TorveNor.Design.Report.Calendar.CalendarItem[0] : ReportViewContext.CalendarItems; }
        }

        /// <summary>
        /// Like IsLoading, this is kept only here and is not passed into ReportViewContext.
        /// </summary>
        public bool IsSourceSetInContext
        {
            get { return _IsSourceSet; }
            set { _IsSourceSet = value; }
        }

        public bool UsePageContextParameters
        {
            get { return _usePageContextParameters; }
            set { _usePageContextParameters = value; }
        }
    }

    public class LoadReportDataModel : ReportIdModel
    {
        public string SearchKey { get; set; }
        public string SortBy { get; set; }

        public string GroupBy { get; set; }
        public string FilterBy { get; set; }
        public string ReportOutputType { get; set; }

        public bool IsDrillDown { get; set; }

        public int PageIndex { get; set; }

        public bool ShowActionBar { get; set; }

        public bool IsUpdateReport { get; set; }

        public bool IsRefresh { get; set; }



        public int TextGroupNo { get; set; }

        public int NumberOfColumnsInBlurb { get; set; }

    }

    /// <summary>
    /// Unlike the ReportIdModel types, this carries its own ids and a whole ReportViewConfiguration
    /// rather than sort, group and filter strings.
    /// </summary>
    public class LoadReportModel
    {
        public string ReportId { get; set; }
        public string FolderId { get; set; }
        public string ReportContextId { get; set; }
        public ReportViewConfiguration Configuration { get; set; }

        public string SnapShotName { get; set; }
        public ReportTextOutputType ReportOutputType { get; set; }

        public int PageIndex { get; set; }
    }

    public class ReportViewerModel : ReportIdModel
    {
        public bool IsDrillDown { get; set; }

        public string ReportDataUrl { get; set; }

        public string DefaultMode { get; set; }

        public string[] SelectedReportViews { get; set; }

        public List<Object> ReportColumnsForGrid { get; set; }

        public bool ShouldLoadTree { get; set; }

    }
}
