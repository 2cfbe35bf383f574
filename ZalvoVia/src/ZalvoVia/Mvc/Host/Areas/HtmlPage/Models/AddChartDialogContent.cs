using System.Collections.Generic;
using System.Linq;
using TorveNor.Design.Report;
using TorveNor.Design.Report.SubcalcFields;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    /// <summary>The add-chart dialog: the series a chart can show (the count-by field first) and the kinds of chart to pick from.</summary>
    public class AddChartDialogContent
    {
        public AddChartDialogContent(SubCalcFieldDefinition[] definitions, IEnumerable<KeyValuePair<ChartType, string>> knownCharts)
        {
            Definitions = definitions;
            KnownCharts = knownCharts.ToArray();
        }

        public SubCalcFieldDefinition[] Definitions { get; private set; }
        public KeyValuePair<ChartType, string>[] KnownCharts { get; private set; }
    }
}
