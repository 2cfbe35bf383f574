/*
 * Carries the settings for a chart request, among them chart type, drill level, report and folder
 * IDs, series details, field definitions and user colours. Besides the auto-properties, the only
 * logic picks the series names from whichever source is present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorveNor;
using TorveNor.Design.Report;
using TorveNor.Design.Report.Matrix;
using TorveNor.Design.Report.SubcalcFields;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ContextData;

namespace Decisions.Models
{
    public class ChartArrayModel
    {
        public string OldContextId { get; set; }
        public ChartType ChartType { get; set; }
        public bool UseMatrixAssource { get; set; }
        public bool IsFromRowDimension { get; set; }
        public int CurrentDrillLevel { get; set; }
        public string OutputName { get; set; }

        public List<string> ChartSeries { get; set; }

        public string ReportId { get; set; }

        public string FoldeId { get; set; }

        public List<string> SeriesInfo { get; set; }

        public string SeriesName { get; set; }

        public List<string> GroupingField { get; set; }

        public string AvailabelSeriesName { get; set; }

        public SubCalcFieldDefinition[] FieldsDefinition { get; set; }

        public bool UseUserDefinedColors { get; set; }

        public DataPair[] UserDefinedColors { get; set; }

        public string ReportContextId { get; set; }
        /// <summary>
        /// Checks the sources in a fixed order: output names from FieldsDefinition, then
        /// SeriesInfo, then AvailabelSeriesName split on "|~|" with empty entries dropped. For
        /// example, "A|~||~|B" gives ["A","B"]. A non-null but empty FieldsDefinition returns an
        /// empty array without checking the later sources. The result is null only when all three
        /// sources are null or blank.
        /// </summary>
        public string[] GetSeries()
        {
            if (FieldsDefinition != null)
            {
                return FieldsDefinition.Select(s => s.OutputName).ToArray();
            }
            if (SeriesInfo != null)
            {
                return SeriesInfo.ToArray();
            }
            if (!string.IsNullOrWhiteSpace(AvailabelSeriesName))
            {
                return AvailabelSeriesName.Split(new[] { "|~|" }, StringSplitOptions.RemoveEmptyEntries);
            }
            return null;
        }
    }
}
