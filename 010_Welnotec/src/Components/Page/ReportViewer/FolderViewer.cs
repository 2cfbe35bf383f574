using TorveNor.Design.Properties;
using TorveNor.Design.ConfigurationStorage.Attributes;

namespace Welnotec.Components.Page.ReportViewer
{
    /// <summary>
    /// Defines a new Silverlight part for a Silverlight page to Inherits or used as is
    /// </summary>
    public class FolderViewer : ReportViewerPart
    {
		/// <summary>
		/// Uses the folder report picker instead of the general report picker for the default
		/// report.
		/// </summary>
		[PropertyEditor("Welnotec.Components.Page.ReportViewer.FolderReportPicker, welnotec.components.page, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		[WritableValue]
        [PropertyClassification(12, "Default Report", new[] { "Behavior" })]
        public override string DefaultReportID
        {
            get => defaultReportId;
            set
            {
                // A notification is raised only when the id actually changes.
                if (defaultReportId != value)
                {
                    defaultReportId = value;
                    OnPropertyChanged("DefaultReportID");
                }
            }
        }
    }
}
