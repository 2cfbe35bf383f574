/*
 * Runs report views as one shared service instance that keeps every open view in a static
 * concurrent dictionary keyed by context id. Opening calls fetch the stored report, merge its
 * saved configuration with the caller's, and register a view through Open. Later calls find the
 * view with Get, rebuild its rows through Rows, and answer through Run. Drill-down calls (cell,
 * calendar, tile, export) open a further view that shares the parent's source and chains the
 * parent's row predicate with their own. Favorites and snapshots are stored through ORM.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.DataGraph;
using TorveNor.Design.Report.Calendar;
using TorveNor.Design.Report.Matrix;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.Design.Report.Tiles;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities;

namespace TorveNor.Design.Report.Service
{
    /// <summary>
    /// The report view service: a report is opened into a view kept under its context id (its stored
    /// report, definition and the configuration in force); each call rebuilds the view's rows from the
    /// stored entities. A configuration given to a call replaces the view's members it sets (null keeps
    /// them; empty columns keep the columns; the filter values in force are never null). A snapshot's view takes its rows from the snapshot instead.
    /// </summary>
    [AutoRegisterService("ReportViewService", typeof(IReportViewService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class ReportViewService : IReportViewService
    {
        /// <summary>
        /// The shared instance; GetForExport opens views through it.
        /// </summary>
        public static readonly ReportViewService Instance = new ReportViewService();

        /// <summary>
        /// State kept for one open view: the stored report and its definition, the context returned
        /// to the client, an optional extra row predicate, an optional row source that replaces the
        /// fetch, and the matrix heading ids the user has hidden.
        /// </summary>
        private class ReportView
        {
            public StoredReport Report;
            public ReportDefinition Definition;
            public ReportViewContext Context;
            /// <summary>
            /// Applied after ReportBuilder.Select; null means no extra narrowing.
            /// </summary>
            public Func<object, bool> Where;
            /// <summary>
            /// When set (a snapshot, or a drill-down of one), Select reads these rows instead of
            /// fetching entities.
            /// </summary>
            public IEnumerable<object> Source;
            public HashSet<string> HiddenRows = new HashSet<string>(), HiddenColumns = new HashSet<string>();
        }

        /// <summary>
        /// Shared by all callers and threads. Open adds entries, replacing any entry under a reused
        /// id.
        /// </summary>
        private static readonly ConcurrentDictionary<string, ReportView> views = new ConcurrentDictionary<string, ReportView>();

        private static readonly ORM<FavoriteReport> favorites = new ORM<FavoriteReport>();

        private static readonly ORM<ReportSnapshot> snapshots = new ORM<ReportSnapshot>();

        public ReportViewContext BuildReportViewInfo(AbstractUserContext userContext, string reportId, string folderId, string oldReportContextId, string snapShotName, ReportViewConfiguration configuration, int pageIndex, ReportTextOutputType outputType)
        {
            StoredReport report = new ORM<StoredReport>().Fetch(reportId);
            if (report == null)
                throw new ArgumentException("There is no report " + reportId);
            ReportDefinition definition = report.Definition;
            // Reusing the old context id replaces that view, so the client keeps its id; otherwise
            // a new GUID is used. The report's saved configuration is the base, and the caller's
            // configuration overrides whatever it sets.
            ReportView view = Open(report, definition, string.IsNullOrEmpty(oldReportContextId) ? Guid.NewGuid().ToString() : oldReportContextId,
                folderId ?? report.FolderId, Merge(definition.Configuration ?? new ReportViewConfiguration(), configuration), null);
            view.Context.IsFavorite = FindFavorite(userContext, reportId) != null;
            if (!string.IsNullOrEmpty(snapShotName))
            {
                ReportSnapshot snapshot = FindSnapshot(reportId, snapShotName);
                if (snapshot == null)
                    throw new ArgumentException("Report " + reportId + " has no snapshot " + snapShotName);
                // The snapshot's rows become the view's source, so every later rebuild of this
                // view, and of views drilled from it, uses them instead of live entities.
                view.Source = (IEnumerable<object>)ObjectGraphSerializer.Deserialize(snapshot.Data, ReferenceUpdatePolicy.NeverUpdate);
                view.Context.IsSnapshot = true;
                view.Context.ReportName = snapShotName;
            }
            return Run(view, pageIndex, outputType);
        }

        /// <summary>A new view of the report for its matrix (the name, when given, names the view).</summary>
        public ReportViewContext BuildMatrixViewInfo(AbstractUserContext userContext, string reportId, string folderId, string oldReportContextId, string reportName, ReportViewConfiguration configuration)
        {
            // Opened at page 0 with no text output.
            ReportViewContext context = BuildReportViewInfo(userContext, reportId, folderId, oldReportContextId, null, configuration, 0, ReportTextOutputType.None);
            // The returned context is the view's own context object, so the name also holds for
            // later calls on this view.
            context.ReportName = reportName ?? context.ReportName;
            return context;
        }

        public ReportViewContext UpdateReportViewInfo(AbstractUserContext userContext, string reportContextId, ReportViewConfiguration configuration, int pageIndex, ReportTextOutputType outputType)
        {
            ReportView view = Get(reportContextId);
            // Merging onto the view's current configuration means a call that sets only, say, the
            // sorts keeps the earlier filters and columns.
            view.Context.Configuration = Merge(view.Context.Configuration, configuration);
            return Run(view, pageIndex, outputType);
        }

        /// <summary>A report's view as it opens (its configuration, sub-totals, templates...), without its rows.</summary>
        public ReportViewInfo GetReportViewInfo(AbstractUserContext userContext, string reportId)
        {
            StoredReport report = new ORM<StoredReport>().Fetch(reportId);
            if (report == null)
                throw new ArgumentException("There is no report " + reportId);
            // Open registers the view, so the entry is removed straight away and only its context
            // is returned.
            ReportView view = Open(report, report.Definition, Guid.NewGuid().ToString(), report.FolderId, Merge(report.Definition.Configuration ?? new ReportViewConfiguration(), null), null);
            views.TryRemove(view.Context.ContextId, out view);
            view.Context.IsFavorite = FindFavorite(userContext, reportId) != null;
            // The cast holds because Open always builds the context as a ReportViewInfo.
            return (ReportViewInfo)view.Context;
        }

        /// <summary>The rows of a page of a report view, in the given output.</summary>
        public ReportViewResult LoadReportData(AbstractUserContext userContext, string reportContextId, int pageIndex, ReportTextOutputType outputType)
        {
            return Run(Get(reportContextId), pageIndex, outputType).ReportViewResult;
        }

        public ReportViewContext RefreshReportData(AbstractUserContext userContext, string reportContextId, ReportViewConfiguration configuration, int pageIndex, ReportTextOutputType outputType)
        {
            return UpdateReportViewInfo(userContext, reportContextId, configuration, pageIndex, outputType);
        }

        /// <summary>
        /// Opens the rows behind a cell of the matrix (or of the groups' sub-totals) as a view of its
        /// own: the rows under the cell's row heading, and under its column heading in the matrix.
        /// </summary>
        public ReportViewContext LoadReportIntersectionData(AbstractUserContext userContext, string reportContextId, int pageIndex, ReportTextOutputType outputType, IntersectionData intersection, bool useMatrix)
        {
            ReportView view = Get(reportContextId);
            ReportViewConfiguration configuration = view.Context.Configuration;
            // Matrix row headings come from its row fields. Sub-total headings come from the
            // groups mapped to field names, the same way ReportBuilder.Aggregate builds them, so
            // IsUnder compares against the fields the headings were made from.
            string[] rowFields = useMatrix ? view.Definition.MatrixRowFields ?? new string[0]
                : (configuration.Groups ?? new string[0]).Select(g => ReportBuilder.FieldOf(configuration.Columns, g)).ToArray();
            // A null heading does not narrow. The column heading counts only for the matrix, since
            // a sub-total column covers all rows. The parent's predicate is kept, so drilling from
            // a drill-down narrows further.
            Func<object, bool> where = r => (view.Where == null || view.Where(r)) && (intersection.Row == null || ReportBuilder.IsUnder(r, intersection.Row, rowFields))
                && (!useMatrix || intersection.Column == null || ReportBuilder.IsUnder(r, intersection.Column, view.Definition.MatrixColumnFields ?? new string[0]));
            // Merging with null gives the new view its own configuration object, separate from the
            // parent's.
            ReportView drill = Open(view.Report, view.Definition, Guid.NewGuid().ToString(), view.Context.FolderId, Merge(configuration, null), where);
            // The parent's source is shared, so a drill-down of a snapshot stays on the snapshot.
            drill.Source = view.Source;
            return Run(drill, pageIndex, outputType);
        }

        /// <summary>The view's rows dated from start to end (days), by date, at most maxItemsPerDay a day when given.</summary>
        public CalendarItem[] GetCalendarForCalendarSummary(AbstractUserContext userContext, string reportContextId, DateTime start, DateTime end, int? maxItemsPerDay)
        {
            ReportView view = Get(reportContextId);
            string field = view.Definition.CalendarDateField;
            // Each item's title is the first column's value.
            ReportColumnInfo first = (view.Context.Configuration.Columns ?? new ReportColumnInfo[0]).FirstOrDefault();
            // Rows without a date in range are dropped before the casts, so each cast sees a
            // DateTime. Items come in date order, and each day keeps only its first maxItemsPerDay
            // rows.
            return Rows(view, view.Context.Configuration).Where(Dated(field, start, end)).OrderBy(r => ReportBuilder.GetValue(r, field))
                .GroupBy(r => ((DateTime)ReportBuilder.GetValue(r, field)).Date).SelectMany(day => day.Take(maxItemsPerDay ?? int.MaxValue))
                .Select(r => new CalendarItem
                {
                    StartDate = (DateTime)ReportBuilder.GetValue(r, field),
                    Title = first == null ? null : Convert.ToString(ReportBuilder.GetValue(r, first.FieldName)),
                    EntityId = ORMPrimaryKeyFieldAttribute.GetKeyOnObject(r, false)
                }).ToArray();
        }

        /// <summary>Opens the view's rows dated from start to end (days) as a view of its own.</summary>
        public ReportViewContext DrillCalendar(AbstractUserContext userContext, string reportContextId, DateTime start, DateTime end, ReportTextOutputType outputType)
        {
            ReportView view = Get(reportContextId);
            Func<object, bool> dated = Dated(view.Definition.CalendarDateField, start, end);
            ReportView drill = Open(view.Report, view.Definition, Guid.NewGuid().ToString(), view.Context.FolderId, Merge(view.Context.Configuration, null),
                r => (view.Where == null || view.Where(r)) && dated(r));
            drill.Source = view.Source;
            return Run(drill, 0, outputType);
        }

        public Output ComputeReportViewInfoMatrix(AbstractUserContext userContext, string reportContextId)
        {
            ReportView view = Get(reportContextId);
            // The matrix is stored on the context as well as returned.
            return view.Context.MatrixOutput = Matrix(view, view.Context.Configuration);
        }

        public Output ComputeFilteredReportViewInfoMatrix(AbstractUserContext userContext, string reportContextId, string searchText)
        {
            ReportView view = Get(reportContextId);
            // The search text goes on a copy of the configuration, so the view's own text filter
            // stays unchanged.
            ReportViewConfiguration configuration = Merge(view.Context.Configuration, null);
            configuration.TextFilter = searchText;
            return Matrix(view, configuration);
        }

        /// <summary>Leaves a heading of the view's matrix (with its cells and the headings under it) out of the matrix from now on.</summary>
        public void HideMatrixDimensionByName(AbstractUserContext userContext, string reportContextId, string dimensionId, string dimensionName, bool isRowDimension)
        {
            // Headings are hidden by id, so a heading with the same name under another parent
            // stays shown; Matrix applies the set on every later computation.
            ReportView view = Get(reportContextId);
            (isRowDimension ? view.HiddenRows : view.HiddenColumns).Add(dimensionId);
        }

        public void ShowMatrixDimensionByName(AbstractUserContext userContext, string reportContextId, string dimensionId, string dimensionName, bool isRowDimension)
        {
            // Only this exact id is shown again; headings hidden separately below it stay hidden.
            ReportView view = Get(reportContextId);
            (isRowDimension ? view.HiddenRows : view.HiddenColumns).Remove(dimensionId);
        }

        /// <summary>The public readable properties of the view's data source type.</summary>
        public ReportFieldInfo[] GetFields(AbstractUserContext userContext, string reportContextId)
        {
            // Lists the public, readable, non-indexed properties of the type, with the display
            // name equal to the property name.
            return TypeUtilities.FindTypeByFullName(Get(reportContextId).Definition.EntityTypeName).GetProperties()
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                .Select(p => new ReportFieldInfo { FieldName = p.Name, DisplayName = p.Name, TypeName = p.PropertyType.FullName, DecisionsType = new TorveNor.Design.Flow.Mapping.DecisionsNativeType(p.PropertyType) }).ToArray();
        }

        /// <summary>The view's report's intersection template (or its summary one); a new one when the report has none.</summary>
        public TorveNor.Design.Report.Matrix.IntersectionTemplate.TableTemplate LoadTableTemplate(AbstractUserContext userContext, string reportContextId, bool isSummaryTemplate)
        {
            ReportDefinition definition = Get(reportContextId).Definition;
            return (isSummaryTemplate ? definition.SummaryIntersectionTemplate : definition.IntersectionTemplate) ?? new TorveNor.Design.Report.Matrix.IntersectionTemplate.TableTemplate();
        }

        /// <summary>The kinds of matrix heading a field of the type can have (none for a type not found): the matrix heads by values.</summary>
        public AbstractDimension[] GetDimensionsForType(AbstractUserContext userContext, string typeName)
        {
            // Only a value-select heading is offered, for any type that can be found; an unknown
            // name returns null rather than an empty array.
            return TypeUtilities.FindTypeByFullName(typeName) == null ? null : new AbstractDimension[] { new SelectDimension() };
        }

        public ReportViewResult LoadReportRawData(AbstractUserContext userContext, string reportId, string folderId)
        {
            // Works on the stored report without opening a view; paging is switched off so the
            // single page holds every row.
            ReportDefinition definition = new ORM<StoredReport>().Fetch(reportId).Definition;
            ReportViewConfiguration configuration = Merge(definition.Configuration ?? new ReportViewConfiguration(), new ReportViewConfiguration { UsePaging = false });
            int pageCount;
            return ReportBuilder.GetPage(ReportBuilder.Select(definition, configuration), configuration, 0, out pageCount);
        }

        /// <summary>Stores the view's configuration, changed by the given one, as its report's own.</summary>
        public void SaveReport(AbstractUserContext userContext, string reportContextId, ReportViewConfiguration configuration)
        {
            ReportView view = Get(reportContextId);
            // The merged configuration becomes both the view's and the definition's, and then the
            // whole stored report is written back.
            view.Definition.Configuration = view.Context.Configuration = Merge(view.Context.Configuration, configuration);
            view.Report.Definition = view.Definition;
            new ORM<StoredReport>().Store(view.Report);
        }

        /// <summary>Stores a copy of the view's report under a new name (the user's own unless shared) and opens it.</summary>
        public ReportViewContext SaveReportAs(AbstractUserContext userContext, string reportContextId, string name, ReportViewConfiguration configuration, bool shared)
        {
            ReportView view = Get(reportContextId);
            ReportDefinition definition = view.Report.Definition;
            definition.Configuration = Merge(view.Context.Configuration, configuration);
            // A shared copy has no owner; otherwise the copy belongs to the caller. It goes into
            // the source report's folder.
            StoredReport copy = new StoredReport { ReportName = name, FolderId = view.Report.FolderId, Owner = shared ? null : userContext.UserName, Definition = definition };
            new ORM<StoredReport>().Store(copy);
            // Opens the copy with its saved configuration under a new context id, at the page the
            // source view was showing.
            return BuildReportViewInfo(userContext, copy.ReportId, view.Context.FolderId, null, null, null, view.Context.PageIndex, ReportTextOutputType.None);
        }

        /// <summary>Keeps the view's rows (its entities as they are now) under the name, for the report.</summary>
        public void SaveReportViewSnapshot(AbstractUserContext userContext, string reportContextId, string snapShotName)
        {
            ReportView view = Get(reportContextId);
            // Serializes the view's current rows, after its filters and predicate, as an object
            // graph under the report's id and the given name.
            snapshots.Store(new ReportSnapshot { ReportId = view.Report.ReportId, SnapshotName = snapShotName,
                Data = ObjectGraphSerializer.Serialize(Rows(view, view.Context.Configuration).ToArray()) });
        }

        public bool ReportViewSnapshotExists(AbstractUserContext userContext, string reportContextId, string snapShotName)
        {
            return FindSnapshot(Get(reportContextId).Report.ReportId, snapShotName) != null;
        }

        public void AddReportToFavorites(AbstractUserContext userContext, string reportId)
        {
            // Checked first, so adding the same report twice stores one row.
            if (FindFavorite(userContext, reportId) == null)
                favorites.Store(new FavoriteReport { UserName = userContext.UserName, ReportId = reportId });
        }

        public void RemoveReportFromFavorites(AbstractUserContext userContext, string reportId)
        {
            // Removing a report that is not a favorite does nothing.
            FavoriteReport favorite = FindFavorite(userContext, reportId);
            if (favorite != null)
                favorites.Delete(favorite);
        }

        /// <summary>
        /// A view of all rows of a report view (of the report as stored when there is no such view) and
        /// its matrix, for print export.
        /// </summary>
        public static ReportViewContext GetForExport(AbstractUserContext userContext, string reportContextId, string reportId, string folderId)
        {
            ReportView view;
            // Uses the open view when its id is known; otherwise opens the stored report with its
            // saved configuration.
            if (string.IsNullOrEmpty(reportContextId) || !views.TryGetValue(reportContextId, out view))
                view = Get(Instance.BuildReportViewInfo(userContext, reportId, folderId, null, null, null, 0, ReportTextOutputType.None).ContextId);
            // A separate view with paging off, so Run returns every row. It keeps the source
            // view's predicate, source and hidden headings; the hidden sets are the same objects,
            // not copies.
            ReportView all = Open(view.Report, view.Definition, Guid.NewGuid().ToString(), view.Context.FolderId,
                Merge(view.Context.Configuration, new ReportViewConfiguration { UsePaging = false }), view.Where);
            all.Source = view.Source;
            all.HiddenRows = view.HiddenRows;
            all.HiddenColumns = view.HiddenColumns;
            // The matrix is computed onto the export view's context only when the report defines
            // matrix fields.
            if (all.Context.HasMatrix)
                Instance.ComputeReportViewInfoMatrix(userContext, all.Context.ContextId);
            return Run(all, 0);
        }

        private static ReportView Open(StoredReport report, ReportDefinition definition, string contextId, string folderId, ReportViewConfiguration configuration, Func<object, bool> where)
        {
            // The context's flags follow the definition: a matrix when it has row or column
            // fields, a calendar when it has a date field, and text or blurb summaries when it has
            // those templates.
            ReportView view = new ReportView
            {
                Report = report,
                Definition = definition,
                Where = where,
                Context = new ReportViewInfo
                {
                    ContextId = contextId,
                    ReportId = report.ReportId,
                    ReportName = report.ReportName,
                    FolderId = folderId,
                    Configuration = configuration,
                    SubTotals = definition.SubTotals ?? new SubcalcFields.SubCalcFieldDefinition[0],
                    Charts = definition.Charts ?? new ChartInfo[0],
                    HasMatrix = !ArrayUtilities.IsEmpty(definition.MatrixRowFields) || !ArrayUtilities.IsEmpty(definition.MatrixColumnFields),
                    HasCalendar = !string.IsNullOrEmpty(definition.CalendarDateField),
                    HasTextSummary = !string.IsNullOrEmpty(definition.TextTemplate),
                    HasBlurbSummary = !string.IsNullOrEmpty(definition.BlurbTemplate),
                    DefaultTextViewGroupName = definition.DefaultTextViewGroupName
                }
            };
            // Registers the view, replacing any view already under the same id.
            views[contextId] = view;
            return view;
        }

        private static ReportSnapshot FindSnapshot(string reportId, string snapShotName)
        {
            // Matches on report id and snapshot name; if several rows match, the first is taken.
            return snapshots.Fetch(new WhereCondition[] { new FieldWhereCondition("report_id", QueryMatchType.Equals, reportId),
                new FieldWhereCondition("snapshot_name", QueryMatchType.Equals, snapShotName) }, false, true).FirstOrDefault();
        }

        private static FavoriteReport FindFavorite(AbstractUserContext userContext, string reportId)
        {
            // Matches on user name and report id; if several rows match, the first is taken.
            return favorites.Fetch(new WhereCondition[] { new FieldWhereCondition("user_name", QueryMatchType.Equals, userContext.UserName),
                new FieldWhereCondition("report_id", QueryMatchType.Equals, reportId) }, false, true).FirstOrDefault();
        }

        private static Func<object, bool> Dated(string field, DateTime start, DateTime end)
        {
            // Compares whole days with both ends included: a start at 10:00 on one day and an end
            // at 08:00 two days later keep rows dated at any time on those three days. Rows whose
            // field is not a DateTime never match.
            return r =>
            {
                DateTime? date = ReportBuilder.GetValue(r, field) as DateTime?;
                return date.HasValue && date.Value.Date >= start.Date && date.Value.Date <= end.Date;
            };
        }

        private static Output Matrix(ReportView view, ReportViewConfiguration configuration)
        {
            Output output = ReportBuilder.ComputeMatrix(Rows(view, configuration), view.Definition);
            // Hidden headings are removed from both heading trees, and a cell is dropped when its
            // row or column heading, or any parent of one, is hidden.
            output.Rows = Shown(output.Rows, view.HiddenRows);
            output.Columns = Shown(output.Columns, view.HiddenColumns);
            output.IntersectionData = output.IntersectionData.Where(i => !IsHidden(i.Row, view.HiddenRows) && !IsHidden(i.Column, view.HiddenColumns)).ToArray();
            return output;
        }

        private static DataDimension[] Shown(DataDimension[] dimensions, HashSet<string> hidden)
        {
            // Prunes recursively, rebuilding the children before filtering this level, so a hidden
            // heading takes its whole subtree with it.
            if (dimensions == null) return null;
            foreach (DataDimension dimension in dimensions)
                dimension.Children = Shown(dimension.Children, hidden);
            return dimensions.Where(d => !hidden.Contains(d.DimensionId)).ToArray();
        }

        private static bool IsHidden(DataDimension dimension, HashSet<string> hidden)
        {
            // Walks up the parents, so a cell under North/2020 is hidden when North is hidden.
            return dimension != null && (hidden.Contains(dimension.DimensionId) || IsHidden(dimension.Parent, hidden));
        }

        private static ReportView Get(string reportContextId)
        {
            ReportView view;
            // A null or unknown id throws, so every context-based call needs the view to have been
            // opened in this process first.
            if (reportContextId == null || !views.TryGetValue(reportContextId, out view))
                throw new ArgumentException("There is no report view " + reportContextId);
            return view;
        }

        private static List<object> Rows(ReportView view, ReportViewConfiguration configuration)
        {
            List<object> rows = ReportBuilder.Select(view.Definition, configuration, view.Source);
            return view.Where == null ? rows : rows.Where(view.Where).ToList();
        }

        private static ReportViewContext Run(ReportView view, int pageIndex, ReportTextOutputType outputType = ReportTextOutputType.None)
        {
            ReportViewContext context = view.Context;
            // Rows are rebuilt on every run, from live entities or from the view's source.
            List<object> rows = Rows(view, context.Configuration);
            int pageCount;
            context.ReportViewResult = ReportBuilder.GetPage(rows, context.Configuration, pageIndex, out pageCount);
            FillOutput(view.Definition, context.ReportViewResult, outputType);
            context.PageIndex = pageIndex;
            context.PageCount = pageCount;
            // Tiles are offered only when the view has rows.
            context.HasTiles = rows.Count > 0;
            // Sub-totals cover all the view's rows, not just the current page.
            context.ReportAggregationData = ReportBuilder.Aggregate(rows, context.Configuration, context.SubTotals);
            return context;
        }

        /// <summary>
        /// The page's rows as text (Text kinds), rich text (Blurb kinds and HTML) or cells in the report's intersection template
        /// (Cells). A row's text is its template (HTML) merged with its values, HTML-encoded (its values, without one).
        /// </summary>
        private static void FillOutput(ReportDefinition definition, ReportViewResult result, ReportTextOutputType outputType)
        {
            // Text kinds use the text template, Blurb kinds and HTML use the blurb template, and
            // Cells uses the intersection template. Any other kind, such as None, leaves all three
            // outputs unset.
            if (outputType == ReportTextOutputType.Text || outputType == ReportTextOutputType.TextOnly || outputType == ReportTextOutputType.FlatText)
                result.TextOutput = TextItems(result, definition.TextTemplate);
            else if (outputType == ReportTextOutputType.Blurb || outputType == ReportTextOutputType.BlurbOnly || outputType == ReportTextOutputType.HTML)
                result.BlurbOutput = TextItems(result, definition.BlurbTemplate);
            else if (outputType == ReportTextOutputType.Cells)
                result.ReportCells = new ReportCells { Template = definition.IntersectionTemplate ?? new TorveNor.Design.Report.Matrix.IntersectionTemplate.TableTemplate(),
                    Cells = result.Rows.Select(r => new ReportCellOutput { Actions = r.EntityActions, CellData = r.Data, RowColors = r.RowColors }).ToArray() };
        }

        private static ReportTextOutput[] TextItems(ReportViewResult result, string template)
        {
            return result.Rows.Select(row =>
            {
                // Keys match those set in GetPage (column id, else field name); if a name repeats,
                // the last value is kept.
                Dictionary<string, object> values = new Dictionary<string, object>();
                foreach (ServiceLayer.Services.ContextData.DataPair pair in row.Data ?? new ServiceLayer.Services.ContextData.DataPair[0])
                    values[pair.Name] = pair.OutputValue;
                Func<object, string> text = v => Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
                // Without a template, the values are joined by spaces and HTML-encoded; with one,
                // the merge utility fills the template from the values.
                return new ReportTextOutput
                {
                    ItemText = string.IsNullOrEmpty(template) ? System.Net.WebUtility.HtmlEncode(string.Join(" ", values.Values.Select(text))) : MergeDataUtility.GetRawMergedString(template, values, false),
                    TileDataList = (result.Columns ?? new ReportColumnInfo[0]).Select(c =>
                    {
                        object value;
                        // A column missing from the row gives a null value, shown as empty text.
                        // The tile's type falls back to the value's runtime type.
                        values.TryGetValue(c.ID ?? c.FieldName, out value);
                        return new TileData { Title = c.Title ?? c.FieldName, Name = text(value), Data = text(value), TileDataType = c.FullTypeName ?? (value == null ? null : value.GetType().FullName) };
                    }).ToArray(),
                    Actions = row.EntityActions
                };
            }).ToArray();
        }

        /// <summary>
        /// Field by field, a value the given configuration sets wins and null keeps the current
        /// one, but columns are replaced only by a non-empty array. Groups and filter values are
        /// never null in the result. For example, current sorts {a} with given sorts null gives
        /// {a}, while an empty given array gives empty.
        /// </summary>
        private static ReportViewConfiguration Merge(ReportViewConfiguration current, ReportViewConfiguration given)
        {
            // A null given configuration yields a copy of the current one.
            given = given ?? new ReportViewConfiguration();
            return new ReportViewConfiguration
            {
                Columns = ArrayUtilities.IsEmpty(given.Columns) ? current.Columns : given.Columns,
                Sorts = given.Sorts ?? current.Sorts,
                Groups = given.Groups ?? current.Groups ?? new string[0],
                FilterValues = given.FilterValues ?? current.FilterValues ?? new ServiceLayer.Services.ContextData.DataPair[0],
                RowsPerPage = given.RowsPerPage ?? current.RowsPerPage,
                UsePaging = given.UsePaging ?? current.UsePaging,
                CanAddColumns = given.CanAddColumns ?? current.CanAddColumns,
                TextFilter = given.TextFilter ?? current.TextFilter,
                CultureName = given.CultureName ?? current.CultureName
            };
        }

        /// <summary>Opens the view's configuration in force (its filters, sorts, paging...) for editing; the view runs with the edits.</summary>
        public string BuildRuntimeEditContext(AbstractUserContext userContext, string reportContextId)
        {
            // The edit context wraps the view's own configuration object under the name Input, so
            // the edits reach the configuration the view runs with.
            return Form.FormEditService.Instance.GetEditObjectContext(userContext, new ServiceLayer.Services.ContextData.DataPair("Input", Get(reportContextId).Context.Configuration));
        }

        private static ReportForTree[] ReportsOf(string folderId)
        {
            // A folder's reports, sorted by name.
            return new ORM<StoredReport>().Fetch(new WhereCondition[] { new FieldWhereCondition("folder_id", QueryMatchType.Equals, folderId) }, false, true)
                .OrderBy(r => r.ReportName).Select(r => new ReportForTree { Name = r.ReportName, ReportId = r.ReportId, FolderId = r.FolderId }).ToArray();
        }

        /// <summary>The reports of a folder (the root folders for null), after a "Folders" node holding its sub-folders.</summary>
        [RegisterUser]
        public ReportForTree[] GetFolderReportsForTree(AbstractUserContext userContext, string parentFolderId)
        {
            // The Folders node always comes first and holds the sub-folders, sorted by name.
            ReportForTree folders = new ReportForTree { Name = "Folders", FolderId = parentFolderId, Children = FolderService.Instance.GetSubFolders(userContext, parentFolderId)
                .OrderBy(f => f.EntityName).Select(f => new ReportForTree { Name = f.EntityName, FolderId = f.FolderID }).ToArray() };
            // A null or empty parent lists only the Folders node, with no reports.
            return new[] { folders }.Concat(string.IsNullOrEmpty(parentFolderId) ? new ReportForTree[0] : ReportsOf(parentFolderId)).ToArray();
        }

        /// <summary>The picker's first level: the default report, the default folder's reports, the current folder's reports and the user's favorites.</summary>
        [RegisterUser]
        public ReportForTree[] GetReportsForTree(AbstractUserContext userContext, string defaultReportId, string defaultFolderId, string currentFolderId, bool showDefaultReportList, bool includeCurrentFolder, bool includeFavorites)
        {
            List<ReportForTree> nodes = new List<ReportForTree>();
            // A missing default report adds no node.
            StoredReport defaultReport = string.IsNullOrEmpty(defaultReportId) ? null : new ORM<StoredReport>().Fetch(defaultReportId);
            if (defaultReport != null)
                nodes.Add(new ReportForTree { Name = "Default Report", Children = new[] { new ReportForTree { Name = defaultReport.ReportName, ReportId = defaultReport.ReportId, FolderId = defaultReport.FolderId, IsDefault = true } } });
            if (showDefaultReportList && !string.IsNullOrEmpty(defaultFolderId))
                nodes.Add(new ReportForTree { Name = "Default Folder", FolderId = defaultFolderId, Children = ReportsOf(defaultFolderId) });
            if (includeCurrentFolder && !string.IsNullOrEmpty(currentFolderId))
                nodes.Add(new ReportForTree { Name = "Current Folder", FolderId = currentFolderId, Children = ReportsOf(currentFolderId) });
            if (includeFavorites)
            {
                // Favorites whose report can no longer be fetched are skipped.
                nodes.Add(new ReportForTree { Name = "Favorites", Children = favorites.Fetch(new WhereCondition[] { new FieldWhereCondition("user_name", QueryMatchType.Equals, userContext.UserName) }, false, true)
                    .Select(f => new ORM<StoredReport>().Fetch(f.ReportId)).Where(r => r != null).Select(r => new ReportForTree { Name = r.ReportName, ReportId = r.ReportId, FolderId = r.FolderId }).ToArray() });
            }
            return nodes.ToArray();
        }

        /// <summary>The view's rows by entity type, one tile a type.</summary>
        public Tile[] GetTiles(AbstractUserContext userContext, string reportContextId)
        {
            ReportView view = Get(reportContextId);
            // One tile per runtime entity type, with its full name as the Id that
            // LoadReportTileData matches.
            return Rows(view, view.Context.Configuration).GroupBy(r => r.GetType())
                .Select(g => new Tile { Id = g.Key.FullName, TileType = g.Key.Name, Count = g.Count() }).ToArray();
        }

        /// <summary>Opens the rows of a tile (those of its entity type), narrowed to the search text when given, as a view of its own.</summary>
        public ReportViewContext LoadReportTileData(AbstractUserContext userContext, string reportContextId, int pageIndex, ReportTextOutputType outputType, string tileId, string searchText)
        {
            ReportView view = Get(reportContextId);
            ReportView drill = Open(view.Report, view.Definition, Guid.NewGuid().ToString(), view.Context.FolderId,
                Merge(view.Context.Configuration, string.IsNullOrEmpty(searchText) ? null : new ReportViewConfiguration { TextFilter = searchText }),
                r => (view.Where == null || view.Where(r)) && r.GetType().FullName == tileId);
            drill.Source = view.Source;
            return Run(drill, pageIndex, outputType);
        }
    }
}
