using TorveNor.Design.Page.Layouts;

namespace TorveNor.ServiceLayer.Services.Folder.ClientActions
{
    /// <summary>The legend of the chart part with the given id.</summary>
    public class ExportChartLegend : ExportElement
    {
        public string ChartPartId { get; set; }
    }
}
