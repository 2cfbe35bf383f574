using System.Windows;
using Decisions.Composition.WebApi;
using Decisions.Silverlight.UI.CalcutronApi.BuildPages;
using TorveNor.Design.Flow;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.Report.SubcalcFields;
using TorveNor.Design.UITypeEditors;
using TorveNor.Design.UITypeEditors.Attributes;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Query;
using TorveNor.ServiceLayer.Services.Reports;
using TorveNor.Utilities.Diagnostics;
using TorveNor.Drawing;
using TorveNor.ServiceLayer.Services.Report;
using Decisions.Silverlight.UI.CalcutronApi.BuildPages.Components;

namespace Welnotec.Components.Page.Charts
{
    /// <summary>
    /// object to use as the target of <see cref="ChartSourcePickerEditorAttribute"/>
    /// </summary>
    public class ChartDataSource
    {
        /// <summary>
        /// the id of the report to show as the source for the chart
        /// </summary>
        [WritableValue]
        public string ReportId { get; set; }

        /// <summary>
        /// the fields of a report that can be drawn as a series
        /// </summary>
        [WritableValue]
        public SubCalcFieldDefinition[] Series { get; set; }

        /// <summary>
        /// whether this chart component will consaint a PAGE or MATRIX report
        /// (You can have a chart that gets Page data but is drawn as a matrix or vice versa)
        /// </summary>
        public ChartDataSourceMode Mode { get; set; }

        /// <summary>
        /// optional. the series to draw by default
        /// </summary>
        public string DefaultSeries { get; set; }
    }
}
