/*
 * A sealed form component whose print export is a template-content element. It is sized from the
 * component's requested width and height, each truncated to whole pixels.
 */
using TorveNor.Design.Page.Layouts;
using TorveNor.Design.Page;

namespace Welnotec.Designers.Forms.Containers
{
    public sealed class PageTemplateContent : Decisions.Silverlight.UI.Forms.SilverFormComponentBase, IPrintExport
    {
        public TorveNor.Design.Page.Layouts.ExportElement Export(TorveNor.Design.Page.PrintExportContext context)
        {
	        TorveNor.Design.Page.Layouts.ExportTemplateContent templateData = new TorveNor.Design.Page.Layouts.ExportTemplateContent();
	        // The fractional part of the size is dropped, so 99.5 becomes 99.
	        templateData.Width = TorveNor.Design.Page.Layouts.ExportDimension.FromPixels((int)this.RequestedWidth);
	        templateData.Height = TorveNor.Design.Page.Layouts.ExportDimension.FromPixels((int)this.RequestedHeight);
	        return templateData;
        }
    }
}
