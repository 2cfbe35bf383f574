/*
 * A form component whose print export always produces a page-break element, ignoring both the
 * export context and the component's own size.
 */
using System.Windows;
using TorveNor.Design.Page.Layouts;
using TorveNor.Design.Page;

namespace Welnotec.Components.Page.Printing
{
    [TorveNor.Design.ConfigurationStorage.Attributes.Writable]
    public class PageBreakControl : Decisions.Silverlight.UI.Forms.SilverFormComponentBase, TorveNor.Design.Page.IPrintExport
    {
        public TorveNor.Design.Page.Layouts.ExportElement Export(TorveNor.Design.Page.PrintExportContext context)
        {
            return new TorveNor.Design.Page.Layouts.ExportPageBreak();
        }
    }
}
