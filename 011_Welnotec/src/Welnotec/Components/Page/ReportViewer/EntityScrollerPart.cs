/*
 * Records which report supplies entities to a scroller part, and exposes that report as an element
 * link.
 */
using TorveNor.Design;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using Decisions.Silverlight.UI.Controls;

namespace Welnotec.Components.Page.ReportViewer
{
    public class EntityScrollerPart : SilverPart, IElementLinkProvider
    {
        private string entitiesReportId = string.Empty;

        [PropertyClassification(0, "Entities report", new string[] { "Reports" })]
        [WritableValue]
        [ReportPickerEditor]
        public string EntitiesReportId
        {
            get
            {
                return entitiesReportId;
            }

            set
            {
                // Equal values return early, so re-selecting the same report raises no change
                // event.
                if (entitiesReportId == value)
                    return;
                entitiesReportId = value;
                OnPropertyChanged(nameof(EntitiesReportId));
            }
        }

        /// <summary>
        /// Returns null when the id is null, empty or whitespace; otherwise returns a one-item
        /// array with role 'Entities Report'.
        /// </summary>
        public ElementUsageData[] GetElementUsages()
        {
            return string.IsNullOrWhiteSpace(EntitiesReportId) ?
                        null :
                        new[] {
                            new ElementUsageData {
                                ToEntityId = EntitiesReportId,
                                    Role = "Entities Report"}
                        };
        }
    }
}
