namespace TorveNor.Design.Page
{
    /// <summary>What a print export job writes.</summary>
    public enum PrintContextType
    {
        HtmlExport,
        PdfExport,
        XlsExport
    }
}
