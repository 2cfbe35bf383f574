/*
 * Drives PageController's report actions as an MVC request would, each against a report stored
 * fresh for the test, and checks the rows, paging, sorting, grouping, filtering, viewer, picker
 * and column editor they produce. A test first stores its report with StoreReport and usually runs
 * it through Load. That yields a context ID, which later actions (UpdateReport, the grid JSON,
 * runtime filters, the column editor) take to reach the report context cached for the session.
 * Page builds every controller on the same logged-in user, so all calls of one test share that
 * session and its cache. The expected values trace the six orders, shown two to a page.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using Newtonsoft.Json.Linq;
using Tests.Report;
using TorveNor.Data.ORMapper;
using TorveNor.Design.Report;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Utilities;
using Xunit;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using ZalvoVia.Mvc.Host.Models;
using ZalvoVia.Security;

namespace Tests.Portal
{
    /// <summary>
    /// Running a report through PageController as MVC calls it (PageController.ReportRows/.ReportGrid/.ReportPicker/.ColumnsAndFilters/.ReportLoading): its rows built from stored
    /// entities, sorted, grouped, filtered and paged, its viewer, picker and column editor. Needs the local PostgreSQL.
    /// </summary>
    [Collection("Server")]
    public class PageReportRunTests
    {
        /// <summary>
        /// Viewer settings JSON naming Data as the selected view, handed as ReportViewerPart or
        /// InitialData to the load, update and render actions.
        /// </summary>
        const string Part = "{\"SelectedReportViews\":[\"Data\"]}";

        /// <summary>
        /// An instance field, so it is set again for each test, since xUnit builds a new instance
        /// per test.
        /// </summary>
        readonly SessionUserContext user = ServerFixture.Login();

        /// <summary>A request of the test's portal session (the report contexts are cached for it) as MVC routes it to the action.</summary>
        PageController Page(string action)
        {
            PageController controller = ServerFixture.Request(new PageController(), user, "/HtmlPage/Page/" + action);
            // Puts the user's session value under the client event session key, tying this
            // controller's session to the logged-in user.
            controller.Session[ZalvoVia.Security.UserContextHolder.CLIENT_EVENT_SESSION_ID] = user.SessionValue;
            // The route values are set as MVC routing would set them, so actions that read the
            // controller or action name from RouteData get the names of the real route.
            controller.RouteData.Values["controller"] = "Page";
            controller.RouteData.Values["action"] = action;
            return controller;
        }

        /// <summary>Six orders of a batch; the report shows Region, Item and Quantity (column IDs as the fields), two rows a page.</summary>
        static StoredReport StoreReport(string folderId)
        {
            // A new GUID per call keeps this test's orders and report name apart from rows other
            // tests leave in the shared database.
            string batch = Guid.NewGuid().ToString();
            StoredReport orders = ReportViewServiceTests.StoreOrdersReport(batch);
            ReportDefinition definition = orders.Definition;
            // Each column's ID equals its field name, so Column can find a row's value by the
            // field; Quantity carries a descending default sort.
            definition.Configuration.Columns = new[] { new ReportColumnInfo { ID = "Region", FieldName = "Region" }, new ReportColumnInfo { ID = "Item", FieldName = "Item" },
                new ReportColumnInfo { ID = "Quantity", FieldName = "Quantity", SortingOrder = SortOrder.Descending } };
            StoredReport report = new StoredReport { ReportName = "Orders " + batch, FolderId = folderId, Definition = definition };
            new ORM<StoredReport>().Store(report);
            return report;
        }

        /// <summary>
        /// Runs LoadReport for instance grid1 of component c1, where groupBy and sortBy are JSON
        /// arrays of column IDs, and asserts the common viewer view; the returned model's
        /// ReportContextInfo holds the first page and the context ID later actions need.
        /// </summary>
        ReportViewCommonModel Load(StoredReport report, string groupBy = null, string sortBy = null)
        {
            ViewResult view = (ViewResult)Page("LoadReport").LoadReport(new ReportCompactModel { ReportId = report.ReportId, FolderId = report.FolderId,
                InstanceId = "grid1", ComponentId = "c1", ReportViewerPart = Part, GroupBy = groupBy, SortBy = sortBy });
            Assert.Equal("_ReportViewerCommonView", view.ViewName);
            return (ReportViewCommonModel)view.Model;
        }

        static object[] Column(ReportViewResult result, string column)
        {
            // Single throws when a row lacks the column or holds it twice, so a wrong column list
            // fails here rather than in the assert.
            return result.Rows.Select(r => r.Data.Single(d => d.Name == column).OutputValue).ToArray();
        }

        [Fact]
        public void LoadedReportShowsItsFirstPageGroupedAndSorted()
        {
            StoredReport report = StoreReport("Reports");
            ReportViewCommonModel model = Load(report, "[\"Region\"]", "[\"Quantity\"]");
            // With Region grouped, the first page's two rows are both East.
            Assert.Equal(new object[] { "East", "East" }, Column(model.ReportContextInfo.ReportViewResult, "Region"));
            // Quantity sorted gives 9 then 5, which is descending, in line with the column's
            // SortingOrder.
            Assert.Equal(new object[] { 9, 5 }, Column(model.ReportContextInfo.ReportViewResult, "Quantity"));
            Assert.Equal(6, model.ReportContextInfo.RowCount);
            // Six rows at two a page give 6 / 2 = 3 pages.
            Assert.Equal(3, model.ReportContextInfo.PageCount);
            // The model is the very object cached under its context ID, which is what the later
            // actions look up.
            Assert.Same(model.ReportContextInfo, ControlDataCache.GetControlData(model.ReportContextInfo.ReportViewContext.ContextId).Model);
        }

        [Fact]
        public void LoadedReportGroupedWithoutASortShowsItsFirstPage()
        {
            StoredReport report = StoreReport("Reports");
            // Grouping alone still opens on the East pair.
            Assert.Equal(new object[] { "East", "East" }, Column(Load(report, "[\"Region\"]").ReportContextInfo.ReportViewResult, "Region"));
        }

        [Fact]
        public void UpdatedReportTakesTheGridsColumnsAndSorts()
        {
            StoredReport report = StoreReport("Reports");
            // Load must run first: UpdateReport works on the context it caches, passed as
            // ReportContextId.
            string contextId = Load(report).ReportContextInfo.ReportViewContext.ContextId;

            // SortBy entries read column@direction; the Columns JSON leaves out Region.
            ViewResult view = (ViewResult)Page("UpdateReport").UpdateReport(new ReportCompactModel { ReportId = report.ReportId, FolderId = report.FolderId, ReportContextId = contextId,
                ReportViewerPart = Part, SortBy = "[\"Item@asc\",\"Quantity@desc\"]", Columns = "[{\"ID\":\"Item\",\"FieldName\":\"Item\"},{\"ID\":\"Quantity\",\"FieldName\":\"Quantity\"}]" });
            ReportViewResult result = ((ReportViewCommonModel)view.Model).ReportContextInfo.ReportViewResult;
            // Only the two columns sent remain, in the order sent.
            Assert.Equal(new[] { "Item", "Quantity" }, result.Columns.Select(c => c.ID));
            // Item ascending comes before Quantity descending, so the first page holds the first
            // item's two largest quantities, 5 then 2.
            Assert.Equal(new object[] { 5, 2 }, Column(result, "Quantity"));
        }

        [Fact]
        public void DrillGridJsonSortsAndSearchesTheRows()
        {
            StoredReport report = StoreReport("Reports");
            string contextId = Load(report).ReportContextInfo.ReportViewContext.ContextId;
            // Drill settings JSON for instance drill1, marked as a completed drill-down.
            string drill = "{\"ReportId\":\"" + report.ReportId + "\",\"FolderId\":\"Reports\",\"InstanceId\":\"drill1\",\"IsDrillDownComplete\":true}";

            // sidx sorts by Quantity ascending and searchString keeps the rows that match bolts.
            JObject json = JObject.FromObject(Page("JsonResultForGridInDrill").JsonResultForGridInDrill(drill, contextId, sidx: "Quantity@asc", searchString: "bolts").Data);
            // Three bolts orders, listed by rising quantity, belong to North, West and East in
            // that order.
            Assert.Equal(new[] { "North", "West", "East" }, json["rows"].Select(r => (string)r["Region"]));
            // Row IDs begin with the instance ID and an underscore.
            Assert.StartsWith("drill1_", (string)json["rows"][0]["id"]);
            Assert.Equal(3, (int)json["records"]);
        }

        [Fact]
        public void GridPageKeepsTheRowsOfItsColumnFilter()
        {
            StoredReport report = StoreReport("Reports");
            ReportViewCommonModel model = Load(report);
            Page("DisplayGridPage").DisplayGridPage(report.ReportId, "Reports", null); // the grid's first page is the loaded one

            JObject json = JObject.FromObject(Page("DisplayGridPage").DisplayGridPage(report.ReportId, "Reports",
                model.ReportContextInfo.ReportViewContext.ContextId, filterByData: "Region||we").Data);
            Assert.Equal(2, (int)json["records"]);
            Assert.Equal(new[] { "West", "West" }, json["rows"].Select(r => (string)r["Region"]));
        }

        [Fact]
        public void RuntimeFiltersNarrowTheCachedReport()
        {
            StoredReport report = StoreReport("Reports");
            ReportContextInfo info = Load(report).ReportContextInfo;
            PageController page = Page("UpdateRuntimeFilters");
            // The Region=West pair is kept on the cached context; UpdateReportData is then called
            // on this same controller.
            page.UpdateRuntimeFilters(info.ReportViewContext.ContextId, new[] { new DataPair("Region", "West") });

            ReportContextInfo updated = page.UpdateReportData(new LoadReportDataModel { ReportId = report.ReportId, FolderId = "Reports", ReportContextId = info.ReportViewContext.ContextId, PageIndex = 1 });
            // Two of the six orders are West, and they keep the descending Quantity sort: 7 then
            // 2.
            Assert.Equal(2, updated.RowCount);
            Assert.Equal(new object[] { 7, 2 }, Column(updated.ReportViewResult, "Quantity"));
        }

        [Fact]
        public void ViewerGridOpensTheReportOfItsSettings()
        {
            StoredReport report = StoreReport("Reports");
            // With the grid view enabled and Part as initial data, the viewer renders the report
            // of its settings.
            ViewResult view = (ViewResult)Page("RenderReportView").RenderReportView(new ReportViewModel { ReportID = report.ReportId, FolderId = "Reports", IsGridViewEnabled = true, InitialData = Part });
            Assert.Equal("~/Areas/HtmlPage/Views/Page/_ReportViewer.cshtml", view.ViewName);
            // rowCounts counts every row, 6, not just one page.
            Assert.Equal(6, ((ReportViewModel)view.Model).rowCounts);
        }

        [Fact]
        public void PickerShowsTheRootFoldersUnderItsLabel()
        {
            // A new folder ID per run, created with no parent, so it sits among the root folders.
            string folderId = Guid.NewGuid().ToString();
            TorveNor.ServiceLayer.Services.Folder.FolderService.Instance.EnsureFolder(folderId, "Sales " + folderId, null);
            StoredReport report = StoreReport(folderId);
            // SelectedPickerReportSource lists the Current and Root sources; RooltFolderLabel
            // names the root node.
            ViewResult view = (ViewResult)Page("DisplayReportView").DisplayReportView(new ReportViewerTreeModel { CurrentFolderId = folderId, RooltFolderLabel = "Everything",
                SelectedPickerReportSource = "[\"Current\",\"Root\"]" });
            ReportForTree[] tree = (ReportForTree[])view.Model;
            // The Current Folder node holds exactly the one report stored in the new folder.
            Assert.Equal(report.ReportId, tree.Single(n => n.Name == "Current Folder").Children.Single().ReportId);
            // Under the label's node, the Folders child includes the new folder.
            Assert.Contains(tree.Single(n => n.Name == "Everything").Children.Single(n => n.Name == "Folders").Children, f => f.FolderId == folderId);
        }

        [Fact]
        public void ColumnEditorOpensTheReportsConfiguration()
        {
            StoredReport report = StoreReport("Reports");
            string reportContextId = Load(report).ReportContextInfo.ReportViewContext.ContextId;
            PageController page = Page("EditReportColumn");
            // The page is built first, and the runtime edit context is then built from the report
            // context for ContextHolder's current user.
            string editContextId = new TorveNor.Design.Report.Service.ReportViewServiceClient().BuildRuntimeEditContext(ContextHolder.GetCurrentUserContext(), reportContextId);

            // The editor takes the edit context, the grid's instance ID and the report context.
            PartialViewResult view = (PartialViewResult)page.EditReportColumn(editContextId, "grid1", reportContextId);
            EditColumnInformationModel model = (EditColumnInformationModel)view.Model;
            Assert.Equal("_EditColumn", view.ViewName);
            // The configuration's provider node has children to offer as columns.
            Assert.NotEmpty(model.ContextInformation.ContextProviderNode.Children);
        }
    }
}
