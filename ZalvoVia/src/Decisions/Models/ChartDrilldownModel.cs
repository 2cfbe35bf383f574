/*
 * Holds the settings for a chart drilldown request as settable properties only, with no
 * constructor, logic or checks, so each value is whatever the caller assigns.
 */
using TorveNor.Design.Report.Service.Comunication;

namespace Decisions.Models
{
    public class ChartDrilldownModel
    {
        public ReportViewContext ReportContext { get; set; }
        public string ChardID { get; set; }
        public string ChartInstanceID { get; set; }
        public string FolderId { get; set; }
        public string ReportId { get; set; }
        public bool UseMatrixAsSource { get; set; }
        public string OldContextId { get; set; }
        public bool PutAnyGroupOverXIntoOtherCategory { get; set; }
        /// <summary>
        /// This int defaults to zero, and nothing here ties it to
        /// PutAnyGroupOverXIntoOtherCategory, so callers must keep the two consistent.
        /// </summary>
        public int GroupsOverXCount { get; set; }
        public string Title { get; set; }
    }
}
