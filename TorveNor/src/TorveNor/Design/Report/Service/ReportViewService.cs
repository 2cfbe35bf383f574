using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.Design.Report.Matrix;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities;

namespace TorveNor.Design.Report.Service
{
    /// <summary>
    /// The report view service: a report is opened into a view kept under its context id (its stored
    /// report, definition and the configuration in force); each call rebuilds the view's rows from the
    /// stored entities. A configuration given to a call replaces the view's members it sets (null keeps
    /// them; empty columns keep the columns).
    /// </summary>
    [AutoRegisterService("ReportViewService", typeof(IReportViewService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class ReportViewService : IReportViewService
    {
        public static readonly ReportViewService Instance = new ReportViewService();

        private class ReportView
        {
            public StoredReport Report;
            public ReportDefinition Definition;
            public ReportViewContext Context;
            public Func<object, bool> Where;
        }

        private static readonly ConcurrentDictionary<string, ReportView> views = new ConcurrentDictionary<string, ReportView>();

        public ReportViewContext BuildReportViewInfo(AbstractUserContext userContext, string reportId, string folderId, string oldReportContextId, string snapShotName, ReportViewConfiguration configuration, int pageIndex, ReportTextOutputType outputType)
        {
            StoredReport report = new ORM<StoredReport>().Fetch(reportId);
            if (report == null)
                throw new ArgumentException("There is no report " + reportId);
            ReportDefinition definition = report.Definition;
            ReportView view = Open(report, definition, string.IsNullOrEmpty(oldReportContextId) ? Guid.NewGuid().ToString() : oldReportContextId,
                folderId ?? report.FolderId, Merge(definition.Configuration ?? new ReportViewConfiguration(), configuration), null);
            return Run(view, pageIndex);
        }

        public ReportViewContext UpdateReportViewInfo(AbstractUserContext userContext, string reportContextId, ReportViewConfiguration configuration, int pageIndex, ReportTextOutputType outputType)
        {
            ReportView view = Get(reportContextId);
            view.Context.Configuration = Merge(view.Context.Configuration, configuration);
            return Run(view, pageIndex);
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
            string[] rowFields = useMatrix ? view.Definition.MatrixRowFields ?? new string[0]
                : (configuration.Groups ?? new string[0]).Select(g => ReportBuilder.FieldOf(configuration.Columns, g)).ToArray();
            Func<object, bool> where = r => (intersection.Row == null || ReportBuilder.IsUnder(r, intersection.Row, rowFields))
                && (!useMatrix || intersection.Column == null || ReportBuilder.IsUnder(r, intersection.Column, view.Definition.MatrixColumnFields ?? new string[0]));
            return Run(Open(view.Report, view.Definition, Guid.NewGuid().ToString(), view.Context.FolderId, Merge(configuration, null), where), pageIndex);
        }

        public Output ComputeReportViewInfoMatrix(AbstractUserContext userContext, string reportContextId)
        {
            ReportView view = Get(reportContextId);
            return view.Context.MatrixOutput = ReportBuilder.ComputeMatrix(Rows(view, view.Context.Configuration), view.Definition);
        }

        public Output ComputeFilteredReportViewInfoMatrix(AbstractUserContext userContext, string reportContextId, string searchText)
        {
            ReportView view = Get(reportContextId);
            ReportViewConfiguration configuration = Merge(view.Context.Configuration, null);
            configuration.TextFilter = searchText;
            return ReportBuilder.ComputeMatrix(Rows(view, configuration), view.Definition);
        }

        public ReportViewResult LoadReportRawData(AbstractUserContext userContext, string reportId, string folderId)
        {
            ReportDefinition definition = new ORM<StoredReport>().Fetch(reportId).Definition;
            ReportViewConfiguration configuration = Merge(definition.Configuration ?? new ReportViewConfiguration(), new ReportViewConfiguration { UsePaging = false });
            int pageCount;
            return ReportBuilder.GetPage(ReportBuilder.Select(definition, configuration), configuration, 0, out pageCount);
        }

        /// <summary>Stores the view's configuration, changed by the given one, as its report's own.</summary>
        public void SaveReport(AbstractUserContext userContext, string reportContextId, ReportViewConfiguration configuration)
        {
            ReportView view = Get(reportContextId);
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
            StoredReport copy = new StoredReport { ReportName = name, FolderId = view.Report.FolderId, Owner = shared ? null : userContext.UserName, Definition = definition };
            new ORM<StoredReport>().Store(copy);
            return BuildReportViewInfo(userContext, copy.ReportId, view.Context.FolderId, null, null, null, view.Context.PageIndex, ReportTextOutputType.None);
        }

        /// <summary>All rows of a report view (of the report as stored when there is no such view), for print export.</summary>
        public static ReportViewResult GetAllRows(AbstractUserContext userContext, string reportContextId, string reportId, string folderId)
        {
            ReportView view;
            if (string.IsNullOrEmpty(reportContextId) || !views.TryGetValue(reportContextId, out view))
                return new ReportViewService().LoadReportRawData(userContext, reportId, folderId);
            ReportViewConfiguration configuration = Merge(view.Context.Configuration, new ReportViewConfiguration { UsePaging = false });
            int pageCount;
            return ReportBuilder.GetPage(Rows(view, configuration), configuration, 0, out pageCount);
        }

        /// <summary>The matrix of a report view (of a new view of the report when there is no such view), for print export.</summary>
        public static Output GetMatrix(AbstractUserContext userContext, string reportContextId, string reportId, string folderId)
        {
            ReportViewService service = new ReportViewService();
            if (string.IsNullOrEmpty(reportContextId) || !views.ContainsKey(reportContextId))
                reportContextId = service.BuildReportViewInfo(userContext, reportId, folderId, null, null, null, 0, ReportTextOutputType.None).ContextId;
            return service.ComputeReportViewInfoMatrix(userContext, reportContextId);
        }

        private static ReportView Open(StoredReport report, ReportDefinition definition, string contextId, string folderId, ReportViewConfiguration configuration, Func<object, bool> where)
        {
            ReportView view = new ReportView
            {
                Report = report,
                Definition = definition,
                Where = where,
                Context = new ReportViewContext
                {
                    ContextId = contextId,
                    ReportId = report.ReportId,
                    ReportName = report.ReportName,
                    FolderId = folderId,
                    Configuration = configuration,
                    SubTotals = definition.SubTotals,
                    Charts = definition.Charts,
                    HasMatrix = !ArrayUtilities.IsEmpty(definition.MatrixRowFields) || !ArrayUtilities.IsEmpty(definition.MatrixColumnFields)
                }
            };
            views[contextId] = view;
            return view;
        }

        internal static ReportDefinition GetDefinition(string reportContextId)
        {
            return Get(reportContextId).Definition;
        }

        private static ReportView Get(string reportContextId)
        {
            ReportView view;
            if (reportContextId == null || !views.TryGetValue(reportContextId, out view))
                throw new ArgumentException("There is no report view " + reportContextId);
            return view;
        }

        private static List<object> Rows(ReportView view, ReportViewConfiguration configuration)
        {
            List<object> rows = ReportBuilder.Select(view.Definition, configuration);
            return view.Where == null ? rows : rows.Where(view.Where).ToList();
        }

        private static ReportViewContext Run(ReportView view, int pageIndex)
        {
            ReportViewContext context = view.Context;
            List<object> rows = Rows(view, context.Configuration);
            int pageCount;
            context.ReportViewResult = ReportBuilder.GetPage(rows, context.Configuration, pageIndex, out pageCount);
            context.PageIndex = pageIndex;
            context.PageCount = pageCount;
            context.ReportAggregationData = ReportBuilder.Aggregate(rows, context.Configuration, context.SubTotals);
            return context;
        }

        private static ReportViewConfiguration Merge(ReportViewConfiguration current, ReportViewConfiguration given)
        {
            given = given ?? new ReportViewConfiguration();
            return new ReportViewConfiguration
            {
                Columns = ArrayUtilities.IsEmpty(given.Columns) ? current.Columns : given.Columns,
                Sorts = given.Sorts ?? current.Sorts,
                Groups = given.Groups ?? current.Groups,
                FilterValues = given.FilterValues ?? current.FilterValues,
                RowsPerPage = given.RowsPerPage ?? current.RowsPerPage,
                UsePaging = given.UsePaging ?? current.UsePaging,
                CanAddColumns = given.CanAddColumns ?? current.CanAddColumns,
                TextFilter = given.TextFilter ?? current.TextFilter,
                CultureName = given.CultureName ?? current.CultureName
            };
        }
    }
}
