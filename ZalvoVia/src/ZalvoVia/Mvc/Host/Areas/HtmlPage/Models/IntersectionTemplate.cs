using TorveNor.Design.Report;
using TorveNor.Design.Report.Matrix.IntersectionTemplate;
using TorveNor.ServiceLayer.Services.ContextData;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    /// <summary>A cell of a report drawn in its table template: its values and the actions on its entity.</summary>
    public class IntersectionTemplate
    {
        public TableTemplate TableTemplate { get; set; }
        public DataPair[] Values { get; set; }
        public IntersectionType IntersectionType { get; set; }
        public EntityReportAction[] Actions { get; set; }
        public ReportColors RowColors { get; set; }
    }
}
