using System.Runtime.Serialization;
using TorveNor.Design.Report.Matrix;
using TorveNor.Design.Report.SubcalcFields;

namespace TorveNor.Design.Report.Service.Comunication
{
    /// <summary>
    /// A report as one user views it, kept by the report view service under ContextId: the report,
    /// its folder, the configuration in force, the rows of the page shown, the group totals
    /// (ReportAggregationData: rows are group values, columns the sub-totals) and the matrix. A snapshot's view shows the rows kept under its name (then ReportName).
    /// </summary>
    [DataContract]
    [KnownType(typeof(ReportViewInfo))]
    public class ReportViewContext
    {
        [DataMember] public string ContextId { get; set; }
        [DataMember] public string ReportId { get; set; }
        [DataMember] public string ReportName { get; set; }
        [DataMember] public string FolderId { get; set; }
        [DataMember] public ReportViewConfiguration Configuration { get; set; }
        [DataMember] public ReportViewResult ReportViewResult { get; set; }
        [DataMember] public int PageIndex { get; set; }
        [DataMember] public int PageCount { get; set; }
        [DataMember] public SubCalcFieldDefinition[] SubTotals { get; set; }
        [DataMember] public ChartInfo[] Charts { get; set; }
        [DataMember] public Output ReportAggregationData { get; set; }
        [DataMember] public Output MatrixOutput { get; set; }
        [DataMember] public bool HasMatrix { get; set; }
        [DataMember] public bool HasCalendar { get; set; }
        [DataMember] public bool IsFavorite { get; set; }
        [DataMember] public bool IsSnapshot { get; set; }
        [DataMember] public string[] SharedFilters { get; set; }
        [DataMember] public TorveNor.Design.Report.Calendar.CalendarItem[] CalendarItems { get; set; }
        [DataMember] public TorveNor.Design.Report.Tiles.Tile[] Tiles { get; set; }

        /// <summary>Runtime filters: the filter values of the configuration in force.</summary>
        public bool HasRuntimeFilters { get { return RuntimeFiltersCount > 0; } }
        public int RuntimeFiltersCount { get { return Configuration == null || Configuration.FilterValues == null ? 0 : Configuration.FilterValues.Length; } }

        /// <summary>Whether the view has tiles (its rows by entity type): it has rows.</summary>
        [DataMember] public bool HasTiles { get; set; }

        /// <summary>Whether the report has a text (HasTextSummary) or rich text (HasBlurbSummary) template; the tile title its text output is grouped by first.</summary>
        [DataMember] public bool HasTextSummary { get; set; }
        [DataMember] public bool HasBlurbSummary { get; set; }
        [DataMember] public string DefaultTextViewGroupName { get; set; }
    }
}
