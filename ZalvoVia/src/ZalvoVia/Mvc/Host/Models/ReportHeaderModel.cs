/*
 * Builds the state of a report viewer header: which view-mode buttons appear, whether the view
 * switcher shows, paging, snapshot, favourite and filter flags, and the report identity. The
 * ReportContextInfo constructor does all of this, choosing a default view from the viewer part's
 * allowed views or else from the report context's own default. The ReportViewCommonModel
 * constructor runs it first, then adds a row count for the viewer's default mode and the
 * tree-loading flag.
 */
using TorveNor.Design.Report;
using TorveNor.Design.Report.Service.Comunication;
using Welnotec.Components.Page.ReportViewer;
namespace ZalvoVia.Mvc.Host.Models
{
    public class ReportHeaderModel : ReportViewerModel
    {
        public ReportHeaderModel()
        {
        }

        /// <summary>
        /// Chaining means every button and paging flag is already set before the row count is
        /// added; when ReportViewerModel is null nothing more is done.
        /// </summary>
        public ReportHeaderModel(ReportViewCommonModel reportViewCommonModel) : this(reportViewCommonModel.ReportContextInfo)
        {
            if (reportViewCommonModel.ReportViewerModel != null)
            {
                // NumberOfRows becomes the length of the output that matches the mode string; any
                // other mode leaves it at 0, and Cells also gives 0 when ReportCells is null.
                switch (reportViewCommonModel.ReportViewerModel.DefaultMode)
                {
                    case "Data":
                        this.NumberOfRows = reportViewCommonModel.ReportContextInfo.ReportViewResult.Rows.Length;
                        break;
                    case "Text":
                        this.NumberOfRows = reportViewCommonModel.ReportContextInfo.ReportViewResult.TextOutput.Length;
                        break;
                    case "Blurb":
                        this.NumberOfRows = reportViewCommonModel.ReportContextInfo.ReportViewResult.BlurbOutput.Length;
                        break;
                    case "Cells":
                        this.NumberOfRows = reportViewCommonModel.ReportContextInfo.ReportViewResult.ReportCells?.Cells.Length ?? 0;
                        break;
                }
                this.ShouldLoadTree = reportViewCommonModel.ReportViewerModel.ShouldLoadTree;
            }
        }

        public ReportHeaderModel(ReportContextInfo rcif)
        {
            bool defaultFromSettings = false;
            Views defView = Views.None;
            // The context's own default view is mapped to a Views value and kept only as a
            // fallback for when the part yields no view.
            Views reportView = GetViewByReportView(rcif.ReportViewContext.DefaultView);
            // The part's default is kept when all its bits are among the allowed ReportViews;
            // otherwise the first allowed view is taken in the fixed order Data, Blurb, Text,
            // Cells, Matrix, Charts, Tiles, Calendar. For example, DefaultView Data with
            // ReportViews Text|Tiles fails this test, so Text is chosen.
            if (rcif.ReportViewerSilverPart.DefaultView == (rcif.ReportViewerSilverPart.DefaultView & rcif.ReportViewerSilverPart.ReportViews))
                defView = rcif.ReportViewerSilverPart.DefaultView;
            else
            {
                defView = Views.None;
                if ((rcif.ReportViewerSilverPart.ReportViews & Views.Data) == Views.Data)
                    defView = Views.Data;
                else if ((rcif.ReportViewerSilverPart.ReportViews & Views.Blurb) == Views.Blurb)
                    defView = Views.Blurb;
                else if ((rcif.ReportViewerSilverPart.ReportViews & Views.Text) == Views.Text)
                    defView = Views.Text;
                else if ((rcif.ReportViewerSilverPart.ReportViews & Views.Cells) == Views.Cells)
                    defView = Views.Cells;
                else if ((rcif.ReportViewerSilverPart.ReportViews & Views.Matrix) == Views.Matrix)
                    defView = Views.Matrix;
                else if ((rcif.ReportViewerSilverPart.ReportViews & Views.Charts) == Views.Charts)
                    defView = Views.Charts;
                else if ((rcif.ReportViewerSilverPart.ReportViews & Views.Tiles) == Views.Tiles)
                    defView = Views.Tiles;
                else if ((rcif.ReportViewerSilverPart.ReportViews & Views.Calendar) == Views.Calendar)
                    defView = Views.Calendar;
            }
            
            // When neither path gives a view, the context default is used, and defaultFromSettings
            // makes every mode button below start visible whatever ReportViews holds.
            if (defView == Views.None)
            {
                defView = reportView;
                defaultFromSettings = true;
            }
            // A button starts visible when defaults came from settings or when its view is among
            // the part's allowed ReportViews.
            this.ShowGridModeButton = defaultFromSettings || (rcif.ReportViewerSilverPart.ReportViews & Views.Data) == Views.Data;
            this.ShowMatrixModeButton = defaultFromSettings || (rcif.ReportViewerSilverPart.ReportViews & Views.Matrix) == Views.Matrix;
            this.ShowBlurbModeButton = defaultFromSettings || (rcif.ReportViewerSilverPart.ReportViews & Views.Blurb) == Views.Blurb;
            this.ShowTextModeButton = defaultFromSettings || (rcif.ReportViewerSilverPart.ReportViews & Views.Text) == Views.Text;
            this.ShowTileModeButton = defaultFromSettings || (rcif.ReportViewerSilverPart.ReportViews & Views.Tiles) == Views.Tiles;
            this.ShowCalendarModeButton = defaultFromSettings || (rcif.ReportViewerSilverPart.ReportViews & Views.Calendar) == Views.Calendar;
            this.ShowCellsModeButton = defaultFromSettings || (rcif.ReportViewerSilverPart.ReportViews & Views.Cells) == Views.Cells;
            // The grid button is also forced on when Data is the chosen default, and unlike the
            // others it needs no content check.
            this.ShowGridModeButton = this.ShowGridModeButton || Views.Data == defView;
            // Each other button stays only if the report has matching content or its view is the
            // default; for example, Matrix allowed but HasMatrix false with default Data hides the
            // Matrix button.
            this.ShowMatrixModeButton = this.ShowMatrixModeButton
                && (rcif.ReportViewContext.HasMatrix || Views.Matrix == defView);
            this.ShowBlurbModeButton = this.ShowBlurbModeButton
                && (rcif.ReportViewContext.HasBlurbSummary || Views.Blurb == defView);
            this.ShowTextModeButton = this.ShowTextModeButton
                && (rcif.ReportViewContext.HasTextSummary || Views.Text == defView);
            this.ShowTileModeButton = this.ShowTileModeButton
                && (rcif.ReportViewContext.HasTiles || Views.Tiles == defView);
            this.ShowCalendarModeButton = this.ShowCalendarModeButton
                && (rcif.ReportViewContext.HasCalendar || Views.Calendar == defView);
            this.ShowCellsModeButton = this.ShowCellsModeButton
                && (rcif.ReportViewContext.ShowCellsTemplate || Views.Cells == defView);
            // Counts the seven mode buttons, Charts not being one of them; the switcher appears
            // only with the All switch mode and two or more visible buttons, so a single available
            // view gets no switcher.
            int count = 0;
            if (this.ShowGridModeButton) count++;
            if (this.ShowMatrixModeButton) count++;
            if (this.ShowBlurbModeButton) count++;
            if (this.ShowTextModeButton) count++;
            if (this.ShowTileModeButton) count++;
            if (this.ShowCalendarModeButton) count++;
            if (this.ShowCellsModeButton) count++;
            ShowViewsSwitchControls = rcif.ReportViewerSilverPart.ViewSwitchMode == ReportViewSwitchMode.All && count > 1;

            // Paging turns on only when a result exists and the context reports a positive page
            // count; otherwise UsePaging stays false.
            if (rcif.ReportViewContext != null && rcif.ReportViewContext.ReportViewResult != null && rcif.ReportViewContext.PageCount > 0)
                this.UsePaging = true;
            this.ReportId = rcif.ReportId;
            this.FolderId = rcif.FolderId;
            if (rcif.ReportViewContext != null)
            {
                this.ReportContextId = rcif.ReportViewContext.ContextId;
                this.HasRuntimeFilters = rcif.ReportViewContext.HasRuntimeFilters;
                this.IsFavouriteReport = rcif.ReportViewContext.IsFavorite;
                // The snapshot button needs a report that is not itself a snapshot, that allows
                // snapshots, and a part with grid view enabled.
                if (rcif.ReportViewContext != null && !rcif.ReportViewContext.IsSnapshot && rcif.ReportViewContext.CanTakeSnapshots && rcif.ReportViewerSilverPart.IsGridViewEnabled)
                {
                    this.ShowSaveSnapShotButton = true;
                }
                this.Charts = rcif.ReportViewContext.Charts;
                this.CanEditReport = rcif.ReportViewContext.CanEditReport;
                this.RuntimeFiltersCount = rcif.ReportViewContext.RuntimeFiltersCount;
            }
            
            this.ReportViewerPart = rcif.ReportViewerSilverPart;
            this.ReportName = rcif.ReportName;
            this.PageCount = rcif.PageCount;
            // PageIndex is stored one above rcif.PageIndex, so 0 becomes 1, while PageCount is
            // copied unchanged.
            this.PageIndex = rcif.PageIndex + 1;
        }

        /// <summary>
        /// Maps each ReportView to the Views value of the same kind; any other value gives
        /// Views.None.
        /// </summary>
        private Views GetViewByReportView(ReportView reportView)
        {
            if (reportView == ReportView.DataView) return Views.Data;
            if (reportView == ReportView.MatrixView) return Views.Matrix;
            if (reportView == ReportView.ChartsView) return Views.Charts;
            if (reportView == ReportView.TilesView) return Views.Tiles;
            if (reportView == ReportView.BlurbView) return Views.Blurb;
            if (reportView == ReportView.TextView) return Views.Text;
            if (reportView == ReportView.CellView) return Views.Cells;
            if (reportView == ReportView.CalendarView) return Views.Calendar;
            return Views.None;
        }

        public string ReportName { get; set; }

        public bool UsePaging { get; set; }

        public bool ShowGridModeButton { get; set; }
        public bool ShowTileModeButton { get; set; }
        public bool ShowMatrixModeButton { get; set; }
        public bool ShowCalendarModeButton { get; set; }
        public bool ShowBlurbModeButton { get; set; }
        public bool ShowTextModeButton { get; set; }
        public bool ShowCellsModeButton { get; set; }
        public bool ShowSaveSnapShotButton { get; set; }
        public bool HasRuntimeFilters { get; set; }
        public bool IsFavouriteReport { get; set; }
        public bool IsHeaderForMatrixPart { get; set; }
        public bool CanEditReport { get; set; }
        public int RuntimeFiltersCount { get; set; }
        public string OutputOptionMode { get; set; }
        public ReportViewerPart ReportViewerPart { get; set; }

        public ChartInfo[] Charts { get; set; }
        public int PageCount { get; set; }
        public int PageIndex { get; set; }
        /// <summary>
        /// Set only by the ReportViewCommonModel constructor; it counts rows, text outputs, blurb
        /// outputs or cells according to the default mode.
        /// </summary>
        public int NumberOfRows { get; set; }
        public bool AllowMatrixCustomization { get; set; }
        /// <summary>
        /// True only when the switch mode is All and more than one mode button is visible.
        /// </summary>
        public bool ShowViewsSwitchControls { get; set; }
    }
}
