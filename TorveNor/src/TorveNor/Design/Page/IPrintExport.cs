using TorveNor.Design.Page.Layouts;

namespace TorveNor.Design.Page
{
    /// <summary>A page part or form component that builds its print layout element.</summary>
    public interface IPrintExport
    {
        ExportElement Export(PrintExportContext context);
    }
}
