/*
 * Describes what a chart reads: a report id, its series definitions, report or matrix mode and the
 * output name of the preferred series. ChartPart copies ReportId and Series from it when it is
 * assigned.
 */
using TorveNor.Design;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Report.SubcalcFields;

namespace Welnotec.Components.Page.Charts
{
    public class ChartDataSource : IElementLinkProvider
    {
        [WritableValue]
        public string ReportId { get; set; }

        [WritableValue]
        public SubCalcFieldDefinition[] Series { get; set; }

        public ChartDataSourceMode Mode { get; set; }

        public string DefaultSeries { get; set; }

        /// <summary>
        /// A non-blank ReportId gives exactly one "Report" usage; otherwise the result is null.
        /// </summary>
        public ElementUsageData[] GetElementUsages()
        {
            return !string.IsNullOrWhiteSpace(this.ReportId) ? new ElementUsageData[] {
                new ElementUsageData() {
                    ToEntityId = this.ReportId,
                    Role = "Report"
                }
            } : null;
        }
    }
}
