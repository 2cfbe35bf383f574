using TorveNor.Design.Page.Layouts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Page
{
    /// <summary>Writes a print layout as a PDF file; implemented by the PDF module (PDFCreator), found among the loaded types.</summary>
    public interface IPDFExportRenderer
    {
        void Render(AbstractUserContext userContext, ExportElement export, string path);
    }
}
