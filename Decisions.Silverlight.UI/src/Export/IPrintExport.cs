/*
 * Turns a print export context into an ExportElement for export.
 */
using TorveNor.Design.Page.Layouts;

namespace Decisions.Silverlight.UI.Export
{
    public interface IPrintExport
    {
        ExportElement Export(PrintExportContext context);
    }
}
