/*
 * Carries the settings for a report viewer tree: instance, component and folder identifiers, the
 * selected report and picker source, and flags for the header, the default report list and report
 * selection.
 */
using System.ComponentModel.DataAnnotations;

namespace ZalvoVia.Mvc.Host.Models
{
    public class ReportViewerTreeModel
    {
        public ReportViewerTreeModel() { }
        public string InstanceId { get; set; }
        public string DefaultReportId { get; set; }
        public string DefaultFolderId { get; set; }
        public string CurrentFolderId { get; set; }
        public string ComponentId { get; set; }
        public string DisplayViewType { get; set; }
        public string SelectedPickerReportSource { get; set; }
        public string SelectedReportId { get; set; }
        /// <summary>
        /// This is a public field rather than a property, and it starts as Grid on every new
        /// instance.
        /// </summary>
        public string OutputOption = "Grid";
        public string RooltFolderLabel { get; set; }
        public bool HideHeader { get; set; }
        public bool ShowDefaultReportList { get; set; }
        public bool ShowHeaderRightSide { get; set; }
        public bool AllowReportSelection { get; set; }
    }
}
