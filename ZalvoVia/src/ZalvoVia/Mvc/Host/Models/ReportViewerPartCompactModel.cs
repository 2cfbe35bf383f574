/*
 * Wraps a ReportViewerPart together with the ids and flags needed to show it. The part can be
 * passed in through the constructor or rebuilt from the InitialData JSON string by calling
 * Desirialize. InitialData must be assigned before Desirialize runs, because the method only reads
 * it once at call time.
 */
using System.Web.Script.Serialization;
using TorveNor.Design.Report.Service.Comunication;
using Welnotec.Components.Page.ReportViewer;

namespace ZalvoVia.Mvc.Host.Models
{
    public class ReportViewerPartCompactModel
    {
        public const string DEFAULT_TILES_VIEW_NAME = "Tiles";

        public const string DEFAULT_TEST_VIEW_NAME = "Text";

        public const string DEFAULT_CALANDER_VIEW_NAME = "Calendar";

        public ReportViewerPart ReportViewerPart { get; set; }

        public string InstanceId { get; set; }

        public string FolderId { get; set; }

        public string ReportId { get; set; }

        public string ReportCellId { get; set; }

        public string Mode { get; set; }

        /// <summary>
        /// SupportedModes is independent of DefaultSupportedViews; nothing here fills one from the
        /// other.
        /// </summary>
        public string[] SupportedModes { get; set; }

        public bool IsDrillDownView { get; set; }

        public bool HasRuntimeFilters { get; set; }

        public string ReportName { get; set; }

        public string ContextId { get; set; }

        public string InitialData { get; set; }

        /// <summary>
        /// Holds a nested tile model as a reference; assigning it shares the same instance.
        /// </summary>
        public TileDrillDownModel TileDrillDownModel { get; set; }

        public bool IsFilteredData { get; set; }

        public string ComponentId { get; set; }

        public ReportViewContext ReportViewContext { get; set; }

        /// <summary>
        /// The empty constructor leaves ReportViewerPart null until it is set or Desirialize fills
        /// it.
        /// </summary>
        public ReportViewerPartCompactModel()
        {
        }

        public ReportViewerPartCompactModel(ReportViewerPart reportViewerPart)
        {
            this.ReportViewerPart = reportViewerPart;
        }

        /// <summary>
        /// Deserialization replaces any ReportViewerPart already held, so a part given to the
        /// constructor is lost if InitialData is also set.
        /// </summary>
        public void Desirialize()
        {
            // A null InitialData skips deserialization and leaves the current part unchanged.
            if (this.InitialData != null)
                this.ReportViewerPart = new JavaScriptSerializer().Deserialize<ReportViewerPart>(this.InitialData);
        }

        /// <summary>
        /// Each read builds a new array, so a caller can change its copy without affecting others.
        /// The order is always tiles, text, calendar.
        /// </summary>
        public string[] DefaultSupportedViews
        {
            get
            {
                return new string[]
                {
                    DEFAULT_TILES_VIEW_NAME,
                    DEFAULT_TEST_VIEW_NAME,
                    DEFAULT_CALANDER_VIEW_NAME
                };
            }
        }
    }
}
