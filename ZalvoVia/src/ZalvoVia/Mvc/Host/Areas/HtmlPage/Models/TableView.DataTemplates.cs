using TorveNor.Design.Report.Matrix.IntersectionTemplate;
using TorveNor.ServiceLayer.Services.ContextData;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    public partial class TableView
    {
        /// <summary>The element a cell item becomes: a text, a field's text or a field's image (null: nothing to show).</summary>
        private object BuildCellDataTemplateElement(CellDataTemplate template, DataPair[] dataSource)
        {
            if (template is CellTextTemplate)
                return BuildTextElement((CellTextTemplate)template, dataSource);
            if (template is CellFieldTemplate)
                return BuildDataElement((CellFieldTemplate)template, dataSource);
            if (template is CellImageTemplate)
                return BuildImageElement((CellImageTemplate)template, dataSource);
            return null;
        }
    }
}
