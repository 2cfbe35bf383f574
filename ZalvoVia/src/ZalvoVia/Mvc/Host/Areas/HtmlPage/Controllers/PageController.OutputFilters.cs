/*
 * Controller actions that feed the HTML page area with report output, folder data and action
 * menus. Each action gets the caller from ContextHolder and calls a service from ServiceHolder or
 * a service client. The report-paging actions first push the rows-per-page and page settings into
 * a report view context identified by an editing context id, then read rows, page counts and
 * aggregations back from it. Clients send 1-based page numbers, the service takes 0-based indexes,
 * and responses are shifted back to 1-based. The result is either a partial view, with the model
 * turned into an expando, or JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Text.RegularExpressions;
using TorveNor;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities;
using System.Collections;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using TorveNor.Design.Flow;
using TorveNor.Design.Report.SubcalcFields;
using TorveNor.ServiceLayer.Services;
using ZalvoVia.Mvc.Host.Utilities;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using ZalvoVia.Mvc.Host.Controllers;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Models;
using ZalvoVia.Security;
using TorveNor.Design.Report;
using TorveNor.Design.Report.Matrix;
using TorveNor.Design.Report.Service;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.Data.ORMapper;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers {
	public partial class PageController : DecisionsController
	{
        /// <summary>
        /// Merges cells for the given merge and inputs contexts and renders the result as a single
        /// Data intersection template in the cell report partial view.
        /// </summary>
        public ActionResult GetCellsMergeOutput(string cellsMergeId, string inputsContextId, string sessionId)
        {
            AbstractUserContext principal;
            // With no sessionId the current user's context is used; otherwise a session context is
            // built from the given id, so the merge runs for that session instead.
            if (string.IsNullOrEmpty(sessionId))
                principal = ContextHolder.GetCurrentUserContext();
            else
                principal = new SessionUserContext() { SessionValue = sessionId };

            TorveNor.Design.Text.TextMergeEditServiceClient serviceClient = new TorveNor.Design.Text.TextMergeEditServiceClient();
			TorveNor.Design.Text.Cells.CellsMergeResult cellsMergeResult = serviceClient.DoCellsMergeWithEditingData(principal, cellsMergeId, inputsContextId);
            IntersectionTemplate itViewModel;
            if (cellsMergeResult != null)
            {
                itViewModel = new IntersectionTemplate();
                itViewModel.IntersectionType = IntersectionType.Data;
                itViewModel.TableTemplate = cellsMergeResult.Template;
                itViewModel.Values = cellsMergeResult.Data;
                // The partial view takes an array of templates, so the single template is wrapped
                // in a one-element array.
                return View("~/Areas/HtmlPage/Views/Page/_CellReportOutputView.cshtml", new IntersectionTemplate[] { itViewModel });

            }
            // When the service returns no merge result the action returns null, which MVC turns
            // into an empty response.
            return null;
		}

        /// <summary>
        /// JSON counterpart of GetTextReportOutputAsPerRTEFilters: it applies the page size and
        /// page to the editing context, then returns computed rows, cell alignments, aggregations
        /// and paging counts in one object.
        /// </summary>
        public JsonResult GetTextReportOutputRTEFilters(string outputMode, string reportId, string folderId, string editingContextId, string instanceID, int numberOfRowsPerPage = 500, int currentPageIndex = 0)
        {
            AbstractUserContext principal = ContextHolder.GetCurrentUserContext();
            var reportViewService = ServiceHolder.ReportViewService;

            ReportViewInfo reportViewInfo = reportViewService.GetReportViewInfo(ContextHolder.GetCurrentUserContext(), reportId);
			// Enum.Parse is case-sensitive and throws if outputMode is null or not a member name
			// of ReportTextOutputType.
			ReportTextOutputType textOutputType = (ReportTextOutputType)Enum.Parse(typeof(ReportTextOutputType), outputMode);
            ReportViewConfiguration reportViewConfiguration = new ReportViewConfiguration() 
            {
                RowsPerPage = numberOfRowsPerPage
            };

            // The client sends a 1-based page, so it is shifted to 0-based; 0 is left alone, so
            // both 0 and 1 ask for the first page (3 becomes 2).
            if (currentPageIndex > 0)
            {
                currentPageIndex--;
            }
            ReportViewContext reportViewContext = reportViewService.UpdateReportViewInfo(principal, editingContextId, reportViewConfiguration, currentPageIndex, textOutputType);

            ReportViewResult reportViewResult = reportViewContext.ReportViewResult;
            // A null SubTotals is replaced with an empty array, because the List constructor
            // cannot take null.
            AggregationData aggData = new AggregationData(reportViewContext.ReportAggregationData, new List<SubCalcFieldDefinition>(reportViewContext.SubTotals ?? new SubCalcFieldDefinition[]{}));

            ViewData["outputMode"] = outputMode;
            ViewData["reportId"] = reportId;
            ViewData["folderId"] = folderId;
            List<Dictionary<string, object>> dataRows;
            List<ReportViewerCellColoring> columnsAlignments;
            List<ReportViewerCellColoring> rowsAlignments;
            // GetComputedRows fills the three out lists from the updated context; the two trailing
            // arguments are passed as empty strings.
            GetComputedRows(reportViewContext, instanceID, out dataRows, out columnsAlignments, out rowsAlignments, "", "");

            int numberOfpage = reportViewContext.PageCount;

            var reportRowDataInDictionary = dataRows.ToArray();

            // PageIndex comes back 0-based and is returned as 1-based; numberOfpage carries the
            // same value as totalPageNumber.
            object result = new
            {
                totalPageNumber = reportViewContext.PageCount,
                currentPageIndex = (reportViewContext.PageIndex + 1),
                totalrow = reportViewResult.RowCount,
                reportRows = reportRowDataInDictionary,
                numberOfpage = numberOfpage,
                columnAlignments = columnsAlignments,
                rowAlignments = rowsAlignments,
                groupAggregation = aggData.GroupAggregation,
                series = aggData.Series,
                totalAggregation = aggData.TotalAggregation
            };

            // AllowGet lets a GET request receive this JSON; without it MVC refuses JSON on GET.
            return new DecisionsJsonResult() { Data = result, JsonRequestBehavior = JsonRequestBehavior.AllowGet };
        }

        /// <summary>
        /// Return total aggregations.
        /// </summary>
        public IEnumerable<AggregationView> GetTotalAggregation(Output aggData, List<SubCalcFieldDefinition> subtotals)
        {
            // A new GridHelper is made on every call; the totals come from it unchanged.
            var gridHelper = new GridHelper();
            return gridHelper.GetTotalAggregations(aggData, subtotals);
        }

        /// <summary>
        /// Despite the name, this runs synchronously. It returns an empty ReportViewResult when no
        /// editing context id is given, otherwise the requested page's data.
        /// </summary>
        public ReportViewResult LoadReportDataAsync(int pageIndex, string editingContextID, ReportTextOutputType textOutputType = ReportTextOutputType.None)
        {
            var result = new ReportViewResult();

            AbstractUserContext principal = ContextHolder.GetCurrentUserContext();
			TorveNor.Design.Report.Service.ReportViewServiceClient repClient = ServiceHolder.ReportViewService;

			if (editingContextID != null)
			{
				// Math.Max turns the 1-based page into a 0-based index and keeps it from going
				// negative: 0 and 1 both give 0, and 5 gives 4.
				result = repClient.LoadReportData(principal, editingContextID, Math.Max(0, pageIndex - 1), textOutputType);
			}

            return result;
        }
		/// <summary>
		/// Applies the page size and page to the editing context, like the JSON action, but renders
		/// the text or blurb items in the text report items partial view.
		/// </summary>
		public ActionResult GetTextReportOutputAsPerRTEFilters(string outputMode, string reportId, string folderId, string editingContextId, string instanceID, int groupNo = 0, int numberOfRowsPerPage = 500, int currentPageIndex = 0)
        {
            AbstractUserContext principal = ContextHolder.GetCurrentUserContext();
            var reportViewService = ServiceHolder.ReportViewService;

            ReportViewInfo reportViewInfo = reportViewService.GetReportViewInfo(ContextHolder.GetCurrentUserContext(), reportId);
            ReportTextOutputType textOutputType = (ReportTextOutputType)Enum.Parse(typeof(ReportTextOutputType), outputMode);
            ReportViewConfiguration reportViewConfiguration = new ReportViewConfiguration()
            {
                RowsPerPage = numberOfRowsPerPage
            };

            if (currentPageIndex > 0)
            {
                currentPageIndex--;
            }
            ReportViewContext reportViewContext = reportViewService.UpdateReportViewInfo(principal, editingContextId, reportViewConfiguration, currentPageIndex, textOutputType);

            ReportViewResult reportViewResult = reportViewContext.ReportViewResult;

            int numberOfpage = reportViewContext.PageCount;

            List<ReportTextOutput> reportRowDataInDictionary = new List<ReportTextOutput>();
			// TextOutput is used when present; otherwise BlurbOutput; otherwise no rows. The two
			// sources are never combined.
			foreach (ReportTextOutput row in reportViewResult.TextOutput ?? reportViewResult.BlurbOutput ?? new ReportTextOutput[0])
            {
				// Rows with null ItemText are dropped, not rendered as empty.
				if (row.ItemText != null)
				{
					// The lazy match removes each img tag up to its first '>', in any case. For
					// example "<IMG src=a>Hi" becomes "Hi". The row objects are changed in place.
					row.ItemText = Regex.Replace(row.ItemText, "<img.*?>", string.Empty, RegexOptions.IgnoreCase);
					reportRowDataInDictionary.Add(row);
				}
			}

            ViewData["outputMode"] = outputMode;
            ViewData["reportId"] = reportId;
            ViewData["folderId"] = folderId;
            ViewData["groupNo"] = groupNo;
            ViewBag.numberOfpage = numberOfpage;
            // Each summary flag is set when the output mode asks for that kind of output or when
            // the context reports such a summary.
            ViewData["hasBlurbSummary"] = textOutputType == ReportTextOutputType.BlurbOnly || reportViewContext.HasBlurbSummary;
            ViewData["hasTextSummary"] = textOutputType == ReportTextOutputType.TextOnly || reportViewContext.HasTextSummary;

            // The anonymous model is turned into an expando so the view can read it dynamically.
            // totalPageNumber and currentPageIndex are fixed at 0 and groupNo at 1. The real
            // paging values travel in the reportViewContext fields, and the requested groupNo is
            // in ViewData.
            return View("~/Areas/HtmlPage/Views/Page/_TextReportItemsView.cshtml", new
                {
                    instanceId = instanceID,
                    principal,
                    totalPageNumber = 0,
                    currentPageIndex = 0,
                    folderId,
                    reportRows = reportRowDataInDictionary.ToArray(),
                    groupNo = 1,
                    reportGroupName = reportViewInfo.DefaultTextViewGroupName,
                    reportViewContextId = reportViewContext.ContextId,
                    reportViewContextPageIndex = (reportViewContext.PageIndex + 1),
                    reportViewContextPageCount = reportViewContext.PageCount,
                    reportViewContextRowCount = reportViewResult.RowCount
                }.ToExpando());
		}
		
		/// <summary>
		/// Renders only the text report viewer shell with the ids it needs. reloadReport tells the
		/// view to load the report itself, presumably through the output actions above.
		/// </summary>
		public ActionResult RenderTextOutputView(string outputMode, string reportId, string folderId, string instanceID, string componentID, string defaultReportId)
		{
			ViewBag.instanceId = instanceID;
			ViewBag.reloadReport = true;

			return View("~/Areas/HtmlPage/Views/Page/_TextOutputReportViewerView.cshtml", 
				new 
				{ 
					reportId,
					folderId,
					outputMode,
					componentID,
					defaultReportId
				}.ToExpando());
		}
		
		/// <summary>
		/// Returns the current user's root folders for a tree. Json without AllowGet refuses GET
		/// requests, so this has to be posted.
		/// </summary>
		public JsonResult GetMyRootFoldersForTree()
		{
			AbstractUserContext principal = ContextHolder.GetCurrentUserContext();
			var folderService = ServiceHolder.FolderService;

			FolderForTree[] rootFolders = folderService.GetMyRootFoldersForTree(principal);

			return Json(rootFolders.ToArray());
		}
		
		/// <summary>
		/// Searches entities of the single folder type for the current user. The request answer is
		/// JSON that, like the tree, needs a non-GET request.
		/// </summary>
		public JsonResult SearchEntities(string searchingKey)
		{
			List<EntityTypeInfo> entityTypeInfo = new List<EntityTypeInfo>(); 
			entityTypeInfo.Add(new EntityTypeInfo()
			{
			EntityTypeName = "TorveNor.ServiceLayer.Services.Folder.Folder"
			});

			AbstractUserContext principal = ContextHolder.GetCurrentUserContext();
			var folderService = ServiceHolder.FolderService;

			// The search passes the fixed "System" argument and the one-element type list, which
			// is built fresh on each call.
			EntityHeaderData[] headersData = folderService.SearchEntities(principal, "System", entityTypeInfo.ToArray());

			return Json(headersData.ToArray());
		}
		
		/// <summary>
		/// Applies new groups, sorts and page size to a report view context, then returns chart
		/// data and series built from its aggregation output.
		/// </summary>
		public JsonResult SmartUpdateReportContext(string contextId, string groups, string sorts, int rowsPerPage, int pageIndex = 0)
		{
			JavaScriptSerializer serializer = new JavaScriptSerializer();
			// groups and sorts must be JSON array text, for example ["Region","Year"]; each
			// element becomes one group or sort entry.
			string[] groupsList = serializer.Deserialize<string[]>(groups);
			string[] sortsList = serializer.Deserialize<string[]>(sorts);

			ReportViewConfiguration conf = new ReportViewConfiguration()
			{
				Groups = groupsList,
				Sorts = sortsList,
				RowsPerPage = rowsPerPage
			};

			AbstractUserContext principal = ContextHolder.GetCurrentUserContext();
			var reportViewService = ServiceHolder.ReportViewService;
			ReportViewContext context = null;
			// With no contextId nothing is updated, context stays null, and the last line
			// serializes null.
			if (contextId != null)
			{
				context = reportViewService.UpdateReportViewInfo(principal, contextId, conf, pageIndex, ReportTextOutputType.None);
			}

			if (context != null)
			{
				Output table = context.ReportAggregationData;
				// ChartSource turns the aggregation output into the data and series sent to the
				// chart.
				ChartSource source = new ChartSource(table);

				List<SubCalcFieldDefinition> subtotals = new List<SubCalcFieldDefinition>(context.SubTotals ?? new SubCalcFieldDefinition[] { });

				object result = new
				{
					data = source.data,
					series = source.series,
				};

				return new DecisionsJsonResult() { Data = result, JsonRequestBehavior = JsonRequestBehavior.AllowGet };
			}

			// Reached only when there is no context. Json here uses the default behavior, which
			// refuses GET, unlike the success branch.
			return Json(context);
		}

        /// <summary>
        /// Gets the actions from the Actions library for the given entity.
        /// </summary>
        /// <returns>The filtered actions.</returns>
        /// <param name="actionEntityName">Action entity name.</param>
        /// <param name="actionEntityID">Action entity ID.</param>
        /// <param name="previewShowActions">Passed on to the view as previewShowAction.</param>
        /// <param name="actionCategoriesToFilter">When filterByCategories is set, only actions whose category
        /// is named in this JSON array are shown</param>
        public ActionResult GetFilteredActions(string instanceID, string actionEntityName, string actionEntityID, string folderId, bool previewShowActions = true, string menuInstanceId = null, string actionCategoriesToFilter = null, 
            string actionNamesToFilter = null, bool ShowDescription = true, bool ignoreNavigateToParent = true, string menuType = null, bool filterByCategories = false, bool filterByName = false)
        {
            // convert passed in action categories to array.
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            // A null filter string leaves its array null; the filter flags below treat null and
            // empty alike.
            string[] actionCategories = null;
            if(actionCategoriesToFilter != null) {
                actionCategories = serializer.Deserialize<string[]>(actionCategoriesToFilter);
            }
            string[] actionNames = null;
            if (actionNamesToFilter != null)
            {
                actionNames = serializer.Deserialize<string[]>(actionNamesToFilter);
            }

            // The check comes after the filters are deserialized, so malformed filter JSON throws
            // before an empty folderId is reported.
            if (string.IsNullOrWhiteSpace(folderId))
            {
                throw new Exception("folderID can not be empty or null");
            }

            if (string.IsNullOrWhiteSpace(menuInstanceId))
            {
                // The default Guid format has hyphens but no braces, so after the replacements the
                // id is 32 hex characters.
                menuInstanceId = Guid.NewGuid().ToString();
                menuInstanceId = menuInstanceId.Replace("{", "").Replace("}","").Replace("-","");
            }

            // Without an entity id the action returns a JSON message instead of the view, and
            // allows GET for it.
            if (string.IsNullOrWhiteSpace(actionEntityID))
                return Json("no actions provided", JsonRequestBehavior.AllowGet);

            AbstractUserContext principal = ContextHolder.GetCurrentUserContext();
            var folderService = ServiceHolder.FolderService;
            // Only Execute and ReportMenu actions are requested for the entity.
            EntityDescriptionAndActions description = folderService.GetDescriptionAndActionsForAnyEntity(
                principal, 
                new EntityActionType[] {EntityActionType.Execute, EntityActionType.ReportMenu },
                actionEntityName, 
                actionEntityID);
            // Category filtering runs first, then name filtering, so both must match when both
            // flags are set. For example, categories ["Edit"] with names ["Open"] keeps only an
            // action named Open in category Edit. A set flag with an empty or missing list removes
            // every action.
            if (description.Actions != null)
            {
                if(filterByCategories)
                {
                    if (actionCategories == null || actionCategories.Length == 0)
                    {
                        description.Actions = new BaseActionType[] { };
                    }
                    else
                    {
                        description.Actions = (description.Actions ?? new BaseActionType[] { }).Where(a => a.Category != null && actionCategories.Contains(a.Category)).ToArray();
                    }
                }
                
                if(filterByName)
                {
                    if (actionNames == null || actionNames.Length == 0)
                    {
                        description.Actions = new BaseActionType[] { };
                    }
                    else
                    {
                        description.Actions = (description.Actions ?? new BaseActionType[] { }).Where(a => a.Name != null && actionNames.Contains(a.Name)).ToArray();
                    }
                }
                // DoActionFiltering runs on the actions after the category and name filters, and
                // not on the headers.
                description.Actions = DoActionFiltering(description.Actions);
            }
            // Headers get the same category-then-name filtering, matched on CategoryName and Name.
            if (description.ActionHeaders != null)
            {
                if(filterByCategories)
                {
                    if (actionCategories == null || actionCategories.Length == 0)
                    {
                        description.ActionHeaders = new ActionHeader[] { };
                    }
                    else
                    {
                        description.ActionHeaders = (description.ActionHeaders ?? new ActionHeader[] { }).Where(a => a.CategoryName != null && actionCategories.Contains(a.CategoryName)).ToArray();
                    }
                }
                if(filterByName)
                {
                    if (actionNames == null || actionNames.Length == 0)
                    {
                        description.ActionHeaders = new ActionHeader[] { };
                    }
                    else
                    {
                        description.ActionHeaders = (description.ActionHeaders ?? new ActionHeader[] { }).Where(a => a.Name != null && actionNames.Contains(a.Name)).ToArray();
                    }
                }
            }
            ViewBag.previewShowAction = previewShowActions;
            ViewData["ActionEntityID"] = actionEntityID;
            // The view has to read this key with the same spelling, "ReportInsatnceID".
            ViewData["ReportInsatnceID"] = instanceID;
            ViewData["ShowDescription"] = ShowDescription;
            ViewData["MenuType"] = menuType;
            ViewData["MenuInstanceId"] = menuInstanceId;
            ViewData["EntityTypeName"] = actionEntityName;
        
            // The filtered description, holding both actions and headers, is the model for the
            // actions partial view.
            return View("~/Areas/HtmlPage/Views/Page/_ActionsAndDescription.cshtml", description);
        }
	}


}
