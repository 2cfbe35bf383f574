using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.Design.Report.SubcalcFields;

namespace TorveNor.Design.Report
{
    /// <summary>
    /// A report: its data source (the stored ORM entities of the type EntityTypeName), the view it
    /// opens with (columns, filters, sorts, groups, paging), the sub-totals of its groups, its charts,
    /// its matrix (row and column fields, the value computed where they meet; a count without one), and the
    /// date field that places its rows on a calendar.
    /// </summary>
    [Writable]
    public class ReportDefinition
    {
        [WritableValue] public string EntityTypeName { get; set; }
        [WritableValue] public ReportViewConfiguration Configuration { get; set; }
        [WritableValue] public SubCalcFieldDefinition[] SubTotals { get; set; }
        [WritableValue] public ChartInfo[] Charts { get; set; }
        [WritableValue] public string[] MatrixRowFields { get; set; }
        [WritableValue] public string[] MatrixColumnFields { get; set; }
        [WritableValue] public SubCalcFieldDefinition MatrixValue { get; set; }
        [WritableValue] public string CalendarDateField { get; set; }
        /// <summary>The layouts a matrix intersection's data and its summary are shown in.</summary>
        [WritableValue] public TorveNor.Design.Report.Matrix.IntersectionTemplate.TableTemplate IntersectionTemplate { get; set; }
        [WritableValue] public TorveNor.Design.Report.Matrix.IntersectionTemplate.TableTemplate SummaryIntersectionTemplate { get; set; }
        /// <summary>The text and rich text (blurb) a row is shown as, its fields as merge fields; the tile title its text output is grouped by first.</summary>
        [WritableValue] public string TextTemplate { get; set; }
        [WritableValue] public string BlurbTemplate { get; set; }
        [WritableValue] public string DefaultTextViewGroupName { get; set; }
    }
}
