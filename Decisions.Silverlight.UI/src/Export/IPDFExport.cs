/*
 * Supplies a PDFSettings object on request, for exporting to PDF.
 */
using TorveNor.Design.Page;

namespace Decisions.Silverlight.UI.Export
{
    public interface IPDFExport
    {
        PDFSettings GetSettings();
    }
}
