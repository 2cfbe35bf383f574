/*
 * Loads and updates HTML-page reports. LoadReport and UpdateReport deserialize JSON strings from a
 * ReportCompactModel into a ReportViewerPart. They choose a default display mode, fold the group
 * and sort choices into the report configuration, get a view context from the report view service,
 * and render the shared report viewer partial view. Each stores the resulting ReportContextInfo in
 * ControlDataCache under the service's context id and again under report id plus folder id.
 * LoadReportdata and LoadReportWithIntersectionData read that entry back by context id and use an
 * empty configuration when it is missing. LoadReportViewInfoAsync, RefreshReportData and
 * UpdateReportData convert a one-based page index to zero-based, clamped at zero, before calling
 * the service.
 */
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using ZalvoVia.Mvc.Host.Controllers;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Models;
using ZalvoVia.Security;
using TorveNor.Design.Report.Service.Comunication;
using Newtonsoft.Json;
using Welnotec.Components.Page.ReportViewer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;


namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
    public partial class PageController : DecisionsController
    {
        /// <summary>
        /// Called when user wants to load a report.  We have to bundle up a bunch of 
        /// info to pass to a MVC partial view that loads the report, and later pass the bundled stuff back regularly.
        /// </summary>
        public ActionResult LoadReport(ReportCompactModel rcm)
        {
            // GroupBy, SortBy, Columns and ReportViewerPart arrive as JSON strings inside the
            // posted model, so one serializer decodes them all.
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            // A missing report id yields a null action result, and nothing is loaded or cached.
            if (string.IsNullOrEmpty(rcm.ReportId)) return null;

            // A null string leaves the list null, which the branches below treat differently from
            // an empty array. A null group list skips grouping entirely, while an empty array
            // still reaches the Sorts assignment.
            string[] groupBy = rcm.GroupBy!=null? serializer.Deserialize<string[]>(rcm.GroupBy):null;
            string[] sortBy = rcm.SortBy!=null? serializer.Deserialize<string[]>(rcm.SortBy):null;

            // The viewer part seeds both the view model and the context info, so its JSON must be
            // valid before any other field is used.
            ReportViewerPart reportViewer = serializer.Deserialize<ReportViewerPart>(rcm.ReportViewerPart);
            var model = new ReportViewCommonModel(reportViewer);
            model.ReportContextInfo = new ReportContextInfo(reportViewer);
            model.ReportViewerModel.ComponentId = rcm.ComponentId;
            model.ReportContextInfo.ReportViewContext.FolderId = rcm.FolderId;

            model.ReportViewerModel.InstanceId = rcm.InstanceId;
            model.ReportViewerModel.FolderId = rcm.FolderId;
            model.ReportViewerModel.ReportId = rcm.ReportId;

            //*** The default mode is whether to load the text version or the advanced "flash-like" version.
            string[] modes = new string[] { "Data", "Blurb", "Text", "Matrix", "Cells", "Calendar", "Tiles" };
            // The outer loop runs over modes, so priority follows the modes array, not the order
            // of SelectedReportViews. The whole list entry is chosen, not the short name. With
            // ["Tiles", "Text view"], neither contains "Data" or "Blurb", so "Text view" is chosen
            // at "Text". With no match the mode is "Data".
            model.ReportViewerModel.DefaultMode =
                (from m in modes.SelectMany(a => reportViewer.SelectedReportViews, (mode, view) => new { mode, view })
                 where m.view.Contains(m.mode)
                 select m.view).ToList().FirstOrDefault() ?? "Data";

            model.ReportViewerModel.SelectedReportViews = reportViewer.SelectedReportViews;
            model.ReportViewerModel.IsDrillDown = false;
            model.ReportViewerModel.ShouldLoadTree = rcm.ShouldLoadTree;

            if (!string.IsNullOrWhiteSpace(rcm.Columns))
            {//This is special case when we call load report from the tree
                // Columns sent by the tree replace those from the viewer part. This routes the
                // call through BuildReportConfiguration below, even when the part had no columns.
                model.ReportContextInfo.Configuration.Columns = serializer.Deserialize<ReportColumnInfo[]>(rcm.Columns);
            }

            if (model.ReportContextInfo.Configuration != null && model.ReportContextInfo.Configuration.Columns != null)
            {
                // BuildReportConfiguration changes and returns the same configuration object it is
                // given. Through loadReportModel.Configuration, the service therefore sees its
                // sort directions, Sorts and Groups.
                model.ReportContextInfo.ReportViewContext.Configuration = BuildReportConfiguration(model.ReportContextInfo.Configuration, groupBy,
                    sortBy);
            }
            else
            {
                if (groupBy != null)
                {
                    // Without columns, the raw "name@direction" strings are kept. Sort entries
                    // that contain a group name as a substring come first, ordered by group and
                    // then by sort, followed by the other sorts with duplicates dropped. For
                    // example, groups ["Region"] and sorts ["Amount@desc","Region@asc"] give
                    // ["Region@asc","Amount@desc"].
                    var sorts = from s in groupBy.SelectMany(a => sortBy ?? new string[0], (groupName, sortName) => new { groupName, sortName }) where s.sortName.Contains(s.groupName) select s.sortName;

                    // An empty group array copies sortBy unchanged, which may be null, and leaves
                    // Groups empty.
                    model.ReportContextInfo.Configuration.Sorts = groupBy.Length == 0
                        ? sortBy
                        : sorts.Union(sortBy ?? new string[0]).ToArray();
                    model.ReportContextInfo.Configuration.Groups = groupBy.ToArray();
                }
                else
                {
                    if (sortBy != null)
                    {
                        model.ReportContextInfo.Configuration.Sorts = sortBy;
                    }
                }
            }

            // Page index 0 and empty context and snapshot names ask the service to build a new
            // context for the first page.
            LoadReportModel loadReportModel = new LoadReportModel
            {
                FolderId = rcm.FolderId,
                ReportId = rcm.ReportId,
                ReportContextId = "",
                ReportOutputType = rcm.ReportTextOutputType,
                SnapShotName = "",
                Configuration = model.ReportContextInfo.Configuration,
                PageIndex = 0
            };
            // The service's context replaces the one set up above, so the FolderId assigned to it
            // earlier does not survive. The configuration reaches the service through
            // loadReportModel.
            model.ReportContextInfo.ReportViewContext = LoadReportViewInfoAsync(loadReportModel);
            // The context id comes from the service. Later data calls look the entry up by this
            // id.
            ControlDataCache.Store(model.ReportContextInfo.ReportViewContext.ContextId, new ControlDataModel
                {
                    Model = model.ReportContextInfo,
                    FolderId = loadReportModel.FolderId,
                });

            // The second key is the plain concatenation of report id and folder id. Both entries
            // point to the same ReportContextInfo.
            ControlDataCache.Store(rcm.ReportId + rcm.FolderId, new ControlDataModel
            {
                Model = model.ReportContextInfo,
                FolderId = loadReportModel.FolderId,
            });
            // Null ids become empty strings in the route values, so the grid page URL always
            // carries both parameters.
            model.ReportViewerModel.ReportDataUrl = Url.Action("DisplayGridPage", new
            {
                Id = rcm.ReportId ?? "",
                folderId = rcm.FolderId ?? "",
                rowsPerPage = reportViewer.RowsPerPage,
                instanceId = rcm.InstanceId
            });

            // ViewBag is used through a dynamic local to set the flag the partial view reads.
            dynamic c = ViewBag;
            c.ShowSilverLight = IsShowSilverlight;
            var view = View("_ReportViewerCommonView", model);
            return view;
        }

        /// <summary>
        /// Mirrors LoadReport but reuses an existing report context. The service updates it instead
        /// of building a new one, and the configuration can optionally be reset.
        /// </summary>
        public ActionResult UpdateReport(ReportCompactModel rcm)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            // UpdateReport requires a context id rather than a report id. Without one it returns
            // null.
            if (string.IsNullOrEmpty(rcm.ReportContextId)) return null;

            ReportViewerPart reportViewer = serializer.Deserialize<ReportViewerPart>(rcm.ReportViewerPart);
            var model = new ReportViewCommonModel(reportViewer);
            model.ReportContextInfo = new ReportContextInfo(reportViewer);
            model.ReportViewerModel.ComponentId = rcm.ComponentId;
            model.ReportContextInfo.ReportViewContext.FolderId = rcm.FolderId;

            model.ReportViewerModel.InstanceId = rcm.InstanceId;
            model.ReportViewerModel.FolderId = rcm.FolderId;
            model.ReportViewerModel.ReportId = rcm.ReportId;

            //*** The default mode is whether to load the text version or the advanced "flash-like" version.
            string[] modes = new string[] { "Data", "Blurb", "Text", "Matrix", "Cells", "Calendar", "Tiles" };
            model.ReportViewerModel.DefaultMode =
                (from m in modes.SelectMany(a => reportViewer.SelectedReportViews, (mode, view) => new { mode, view })
                 where m.view.Contains(m.mode)
                 select m.view).ToList().FirstOrDefault() ?? "Data";

            model.ReportViewerModel.SelectedReportViews = reportViewer.SelectedReportViews;
            model.ReportViewerModel.IsDrillDown = false;
            model.ReportViewerModel.ShouldLoadTree = rcm.ShouldLoadTree;
            // Unless a reset is requested, group, sort and column input is applied exactly as in
            // LoadReport.
            if (!rcm.ResetConfiguration)
            {
                string[] groupBy = rcm.GroupBy != null ? serializer.Deserialize<string[]>(rcm.GroupBy) : null;
                string[] sortBy = rcm.SortBy != null ? serializer.Deserialize<string[]>(rcm.SortBy) : null;
                if (!string.IsNullOrWhiteSpace(rcm.Columns))
                {//This is special case when we call load report from the tree
                    model.ReportContextInfo.Configuration.Columns = serializer.Deserialize<ReportColumnInfo[]>(rcm.Columns);
                }

                if (model.ReportContextInfo.Configuration != null && model.ReportContextInfo.Configuration.Columns != null)
                {
                    model.ReportContextInfo.ReportViewContext.Configuration = BuildReportConfiguration(model.ReportContextInfo.Configuration, groupBy, sortBy);
                }
                else
                {
                    if (groupBy != null)
                    {
                        var sorts = from s in groupBy.SelectMany(a => sortBy ?? new string[0], (groupName, sortName) => new { groupName, sortName }) where s.sortName.Contains(s.groupName) select s.sortName;

                        model.ReportContextInfo.Configuration.Sorts = groupBy.Length == 0
                            ? sortBy
                            : sorts.Union(sortBy ?? new string[0]).ToArray();
                        model.ReportContextInfo.Configuration.Groups = groupBy.ToArray();
                    }
                    else
                    {
                        if (sortBy != null)
                        {
                            model.ReportContextInfo.Configuration.Sorts = sortBy;
                        }
                    }
                }
            }
            else
            {
                // A reset empties the columns and clears groups, sorts and the text filter. The
                // update below then runs with no user configuration.
                model.ReportContextInfo.Configuration.Columns = new ReportColumnInfo[] { };
                model.ReportContextInfo.Configuration.Groups = null;
                model.ReportContextInfo.Configuration.Sorts = null;
                model.ReportContextInfo.Configuration.TextFilter = null;
            }


            // The cache entries below take their FolderId from this model; the service call does
            // not use it.
            LoadReportModel loadReportModel = new LoadReportModel
            {
                FolderId = rcm.FolderId,
                ReportId = rcm.ReportId,
                ReportContextId = "",
                ReportOutputType = rcm.ReportTextOutputType,
                SnapShotName = "",
                Configuration = model.ReportContextInfo.Configuration,
                PageIndex = 0
            };

            // The output type is fixed to HtmlTable and the page to 0, whatever
            // rcm.ReportTextOutputType holds.
            var factory = ServiceHolder.ReportViewService;
            var contextModel = new ReportContextInfo(
                factory.UpdateReportViewInfo(
                    ContextHolder.GetCurrentUserContext(), rcm.ReportContextId,
                    model.ReportContextInfo.Configuration,
                    0, ReportTextOutputType.HtmlTable));
            // Only the returned view context is kept, and the model's Configuration stays the one
            // built above.
            model.ReportContextInfo.ReportViewContext = contextModel.ReportViewContext;


            ControlDataCache.Store(model.ReportContextInfo.ReportViewContext.ContextId, new ControlDataModel
            {
                Model = model.ReportContextInfo,
                FolderId = loadReportModel.FolderId
            });

            ControlDataCache.Store(rcm.ReportId + rcm.FolderId, new ControlDataModel
            {
                Model = model.ReportContextInfo,
                FolderId = loadReportModel.FolderId,
            });
            model.ReportViewerModel.ReportDataUrl = Url.Action("DisplayGridPage", new
            {
                Id = rcm.ReportId ?? "",
                folderId = rcm.FolderId ?? "",
                rowsPerPage = reportViewer.RowsPerPage,
                instanceId = rcm.InstanceId
            });

            dynamic c = ViewBag;
            c.ShowSilverLight = IsShowSilverlight;
            var view = View("_ReportViewerCommonView", model);
            return view;
        }

        /// <summary>
        /// Sort entries are "name@direction" strings. Only the name is kept in Sorts, and the
        /// direction is written onto the matching column. The given configuration object is changed
        /// in place and returned.
        /// </summary>
        public ReportViewConfiguration BuildReportConfiguration(ReportViewConfiguration configuration,
            string[] groups, string[] sorts, string[] filters = null)
        {
            // A null group list is treated as empty, so Groups ends up null.
            var groupings = groups != null ? groups.ToList() : new List<string>();
            var sortng = new List<string>();
            var dictSorts = new Dictionary<string, string>();
            if (sorts != null)
            {
                foreach (string s in sorts)
                {
                    // Each entry needs an '@'. Without one, splittedSort[1] throws
                    // IndexOutOfRangeException. Text after a second '@' is ignored.
                    string[] splittedSort = s.Split(new[] { '@' });
                    // The first entry for a name wins. A later "Amount@asc" after "Amount@desc" is
                    // dropped, keeping both order and direction from the first.
                    if (!dictSorts.ContainsKey(splittedSort[0]))
                    {
                        sortng.Add(splittedSort[0]);
                        dictSorts.Add(splittedSort[0], splittedSort[1]);
                    }
                }
            }
            // Columns with no matching sort, or with a direction other than exactly "asc" or
            // "desc", keep their existing SortingOrder.
            if (configuration != null)
                if (configuration.Columns != null)
                    foreach (ReportColumnInfo col in configuration.Columns)
                    {
                        // When no key matches, FirstOrDefault returns a default pair whose Value
                        // is null, so neither branch runs.
                        var item = dictSorts.FirstOrDefault(a => a.Key == col.ID);
                        if (item.Value == "asc")
                        {
                            col.SortingOrder = TorveNor.Design.Report.SortOrder.Ascending;
                        }
                        else if (item.Value == "desc")
                        {
                            col.SortingOrder = TorveNor.Design.Report.SortOrder.Descending;
                        }

                    }

            // Sort names containing a group name rank first. For example, groups ["Region"] and
            // sorts ["Amount@desc","Region@asc"] give sortng ["Amount","Region"], the query gives
            // ["Region"], and the union gives ["Region","Amount"].
            var query = from s in groupings.SelectMany(a => sortng, (groupName, sortName) => new { groupName, sortName }) where s.sortName.Contains(s.groupName) select s.sortName;
            if (groupings.Count == 0)
            {
                // With no groups, Sorts keeps input order, and an empty sort list becomes null
                // rather than an empty array.
                configuration.Sorts = sortng.Count == 0 ? null : sortng.ToArray();
            }
            else
            {
                configuration.Sorts = query.Union(sortng).ToArray();
            }
            // Empty groupings are stored as null, matching how Sorts is stored.
            configuration.Groups = (groupings.Count == 0) ? null : groupings.ToArray();
            return configuration;
        }

        /// <summary>
        /// Builds a new report view context through the service. Never returns null: it returns an
        /// empty ReportViewContext when there is no report id or the service returns null.
        /// </summary>
        public ReportViewContext LoadReportViewInfoAsync(LoadReportModel loadReportModel)
        {
            ReportViewContext reportViewContext = null;
            if (loadReportModel.ReportId != null)
            {


                // The caller's page index is one-based. Page 3 becomes 2, and 0 or 1 both become
                // 0.
                reportViewContext = ServiceHolder.ReportViewService.BuildReportViewInfo(ContextHolder.GetCurrentUserContext(), loadReportModel.ReportId,
                    loadReportModel.FolderId, loadReportModel.ReportContextId, loadReportModel.SnapShotName,
                    loadReportModel.Configuration,
                    Math.Max(0, loadReportModel.PageIndex - 1), loadReportModel.ReportOutputType);
            }
            if (reportViewContext != null) return reportViewContext;

            return new ReportViewContext();
        }

        /// <summary>
        /// Maps the display mode name to an output type. Names other than "Text", "Blurb" and
        /// "Cells", including "Data", "Matrix" and null, fall to HtmlTable. The page index is
        /// passed on unchanged.
        /// </summary>
        public ReportViewResult LoadReportData(string reportContextId, string reportOutputType, int pageIndex = 0)
        {
            ReportViewResult reportViewResult = null;
            switch (reportOutputType)
            {
                case "Text":
                    reportViewResult = LoadReportDataAsync(pageIndex, reportContextId,
                        ReportTextOutputType.FlatText);
                    break;
                case "Blurb":
                    reportViewResult = LoadReportDataAsync(pageIndex, reportContextId,
                        ReportTextOutputType.Blurb);
                    break;
                case "Cells":
                    reportViewResult = LoadReportDataAsync(pageIndex, reportContextId,
                        ReportTextOutputType.Cells);
                    break;
                default:
                    reportViewResult = LoadReportDataAsync(pageIndex, reportContextId,
                        ReportTextOutputType.HtmlTable);
                    break;
            }
            return reportViewResult;
        }

        /// <summary>
        /// Refreshes a cached report using the configuration stored by LoadReport or UpdateReport.
        /// An empty configuration is used when the cache has no entry or the entry has no
        /// configuration.
        /// </summary>
        public ReportContextInfo LoadReportWithIntersectionData(int pageIndex, string reportContextId, ReportTextOutputType type)
        {
            ReportViewConfiguration cfg = null;
            ControlDataModel ctrlModel = ControlDataCache.GetControlData(reportContextId);
            ReportContextInfo contextInfo = null;
            if (ctrlModel != null)
            {
                // The cached model is cast directly, so an entry under this id holding another
                // type throws InvalidCastException.
                contextInfo = (ReportContextInfo)ctrlModel.Model;
            }
            if (contextInfo != null && contextInfo.ReportViewContext.Configuration != null)
                cfg = contextInfo.ReportViewContext.Configuration;
            else
                cfg = new ReportViewConfiguration();


            // The result wraps the refreshed context in a new ReportContextInfo. The cached object
            // is not reused.
            contextInfo = new ReportContextInfo(RefreshReportData(pageIndex, reportContextId, cfg, type));
            return contextInfo;
        }

        public ReportViewContext RefreshReportData(int pageIndex, string reportContextId, ReportViewConfiguration configuration, ReportTextOutputType type)
        {
            var ctx = ContextHolder.GetCurrentUserContext();
            var factory = ServiceHolder.ReportViewService;
            // Page 1 or 0 both ask the service for page 0.
            return factory.RefreshReportData(ctx, reportContextId, configuration, Math.Max(0, pageIndex - 1), type);
        }

        /// <summary>
        /// Fetches one page of data in the requested mode. It returns the cached ReportContextInfo
        /// with its ReportViewResult replaced, or a new one when nothing is cached.
        /// </summary>
        public ReportContextInfo LoadReportdata(LoadReportDataModel model)
        {
            // This context is wrapped only when no cache entry exists. In that case it carries an
            // empty configuration.
            ReportViewContext cfg = new ReportViewContext();
            ControlDataModel ctrlModel = ControlDataCache.GetControlData(model.ReportContextId);
            ReportContextInfo contextInfo = null;
            if (ctrlModel != null)
            {
                contextInfo = (ReportContextInfo)ctrlModel.Model;
            }
            if (contextInfo != null && contextInfo.ReportViewContext.Configuration != null)
                cfg.Configuration = contextInfo.ReportViewContext.Configuration;
            else
                cfg.Configuration = new ReportViewConfiguration();

            if (contextInfo == null)
            {
                contextInfo = new ReportContextInfo(cfg);
            }

            // Uses the same mode-to-output mapping as LoadReportData, with the page index passed
            // on unchanged.
            switch (model.ReportOutputType)
            {
                case "Text":
                    contextInfo.ReportViewContext.ReportViewResult = LoadReportDataAsync(model.PageIndex, model.ReportContextId,
                        ReportTextOutputType.FlatText);
                    break;
                case "Blurb":
                    contextInfo.ReportViewContext.ReportViewResult = LoadReportDataAsync(model.PageIndex, model.ReportContextId,
                        ReportTextOutputType.Blurb);
                    break;
                case "Cells":
                    contextInfo.ReportViewContext.ReportViewResult = LoadReportDataAsync(model.PageIndex, model.ReportContextId,
                        ReportTextOutputType.Cells);
                    break;
                default:
                    contextInfo.ReportViewContext.ReportViewResult = LoadReportDataAsync(model.PageIndex, model.ReportContextId,
                        ReportTextOutputType.HtmlTable);
                    break;
            }

            // The folder id from the request overwrites whatever the context held.
            contextInfo.ReportViewContext.FolderId = model.FolderId;
            return contextInfo;
        }


        /// <summary>
        /// Rebuilds the configuration from the request's sort, group and filter values, then asks
        /// the service to update the existing context with it.
        /// </summary>
        public ReportContextInfo UpdateReportData(LoadReportDataModel reportDataModel, ReportTextOutputType reportTextOutputType = ReportTextOutputType.HtmlTable)
        {
            ReportViewConfiguration config = updateReportConfiguration(reportDataModel.ReportId,
                reportDataModel.ReportContextId, reportDataModel.FolderId, reportDataModel.SortBy,
                reportDataModel.GroupBy, reportDataModel.FilterBy, reportDataModel.IsDrillDown);
            // The search key is applied after the configuration is built, so it overrides any text
            // filter set there.
            config.TextFilter = reportDataModel.SearchKey;
            var factory = ServiceHolder.ReportViewService;

            // The page index is converted from one-based to zero-based as in RefreshReportData.
            var reportContextInfo = new ReportContextInfo(
                  factory.UpdateReportViewInfo(
                      ContextHolder.GetCurrentUserContext(), reportDataModel.ReportContextId,
                      config, Math.Max(0, reportDataModel.PageIndex - 1), reportTextOutputType));

            return reportContextInfo;

        }

        /// <summary>
        /// Unlike the int overload, this one passes PageIndex on unchanged, together with a null
        /// final argument.
        /// </summary>
        public ReportContextInfo RefreshReportData(LoadReportDataModel reportData, ReportTextOutputType reportTextOutputType = ReportTextOutputType.HtmlTable)
        {
            var context = new ReportContextInfo(RefreshReportAsync(reportData.ReportContextId, reportData.PageIndex, reportTextOutputType, null));
            return context;
        }
    }
}
