/*
 * Overrides the default report setting so the designer offers a report picker under Behavior. The
 * value is stored in the inherited field, and the notification fires only when the value changes.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using System;

namespace Welnotec.Components.Page.ReportViewer
{
    public class FolderViewer : ReportViewerPart
    {
        [WritableValue]
        [ReportPickerEditor]
        [PropertyClassification(12, "Default Report", new string[] { "Behavior" })]
        public override String DefaultReportID
        {
            get { return defaultReportId; }
            set
            {
                if (defaultReportId != value)
                {
                    defaultReportId = value;
                    OnPropertyChanged("DefaultReportID");
                }
            }
        }
    }
}
