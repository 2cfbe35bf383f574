/*
 * Output formats for print export: HTML, PDF, XLS or CSV.
 */
namespace Decisions.Silverlight.UI.Export
{
    public enum PrintExporterType
    {
        Html,
        PDF,
        XLS,
        CSV
    }
}
