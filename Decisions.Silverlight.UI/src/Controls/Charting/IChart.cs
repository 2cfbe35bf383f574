/*
 * Chart contracts. An IChart holds a host and chart info, builds its elements, shows itself in a
 * Panel and exposes legend items. Single-series charts take one list of aggregated items, while
 * multi-series charts take lists keyed by string.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using TorveNor.Design.Report.SubcalcFields;
using TorveNor.Design.Report;


namespace Decisions.Silverlight.UI.Controls.Charting
{
    public interface IChart
    {
        ChartHost Host { get; set; }

        ChartInfo ChartInfo { get; set; }

        bool HasData { get; }

        void Show(Panel area);

        void BuildChartElements();

        ObservableCollection<ChartLegendItem> LegendItems {get;}
    }

    public interface IChartSingleSeries : IChart
    {
        List<AggregatedDataItem> DataSource { get; set; }

    }

    public interface IChartSeries: IChart
    {
        Dictionary<string, List<AggregatedDataItem>> DataSource { get; set; }
    }

    /// <summary>
    /// Series tied to a toolkit chart owner, exposing its data points, its legend item and its data
    /// point style.
    /// </summary>
    public interface IToolkitSeries
    {
        ToolkitChart Owner { get; set; }
        
        IEnumerable<DataPoint> DataPoints { get; }

        LegendItem LegendItem { get; }

        Style DataPointStyle { get; }

    }
}
