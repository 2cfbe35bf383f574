/*
 * Element carrying a PrintPageTemplateDataType value; the HTML and Excel exports write nothing for
 * it.
 */
namespace TorveNor.Design.Page.Layouts
{
    public class ExportTemplateData : ExportElement
    {
        public PrintPageTemplateDataType ExportData { get; set; }
    }
}
