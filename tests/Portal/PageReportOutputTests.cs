/*
 * Drives PageController's report output actions: row and group actions, folder action building,
 * cells merge, text, rich text and cells outputs, text search and chart series. Each test takes a
 * controller from Page(action), which reuses PortalControllersTests.session and writes this
 * instance's client event session id into the controller's Session. Reports come from the orders
 * report of ReportViewServiceTests, optionally rewritten with text templates by StoreReport.
 * Stored actions use type names made unique with a Guid, so each test sees only its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Decisions.Models;
using Tests.Report;
using TorveNor.Data.ORMapper;
using TorveNor.Design.Report;
using TorveNor.Design.Report.Service;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Services.Folder;
using Xunit;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using ZalvoVia.Mvc.Host.Models;

namespace Tests.Portal
{
    /// <summary>
    /// A report's row actions, its text, rich text and cells output, the text search and chart series through PageController
    /// as MVC calls it (PageController.ReportRowActions/.TextOutputs/.OutputFilters/.ChartData). Needs the local PostgreSQL.
    /// </summary>
    [Collection("Server")]
    public class PageReportOutputTests
    {
        /// <summary>
        /// One id per test instance, since xUnit constructs one per test; every controller a test
        /// creates shares it.
        /// </summary>
        readonly string clientSession = Guid.NewGuid().ToString();

        PageController Page(string action)
        {
            // The action name is appended to the request path.
            PageController controller = ServerFixture.Request(new PageController(), PortalControllersTests.session, "/HtmlPage/Page/" + action);
            controller.Session[ZalvoVia.Security.UserContextHolder.CLIENT_EVENT_SESSION_ID] = clientSession;
            return controller;
        }

        static void StoreAction(string type, string name, string mvcHandler, bool showDescription = false, bool manual = false, bool group = false)
        {
            // ActionUniqueName joins type and name with "|". showDescription also makes the action
            // the default grid action, and group picks EachEntity over NotGroupAction; mvcHandler
            // may be null.
            new ORM<EntityTypeAction>().Store(new EntityTypeAction { ActionUniqueName = type + "|" + name, EntityTypeName = type, Name = name, Category = "Manage", ActionType = EntityActionType.ContextEntityAction, MvcHandlerName = mvcHandler,
                ShowDescriptiononReport = showDescription, AllowManualExecution = manual, IsDefaultGridAction = showDescription,
                GroupActionStrategyType = group ? GroupActionStrategyType.EachEntity : GroupActionStrategyType.NotGroupAction });
        }

        /// <summary>The orders report (columns r, i, q) with the given text and rich text templates.</summary>
        static StoredReport StoreReport(string textTemplate = null, string blurbTemplate = null)
        {
            // Stores a fresh orders report, sets both templates (null leaves one unset), assigns
            // the definition back and stores the report again so the controller reads the
            // templates.
            StoredReport report = ReportViewServiceTests.StoreOrdersReport(Guid.NewGuid().ToString());
            ReportDefinition definition = report.Definition;
            definition.TextTemplate = textTemplate;
            definition.BlurbTemplate = blurbTemplate;
            report.Definition = definition;
            new ORM<StoredReport>().Store(report);
            return report;
        }

        static object Expando(ViewResultBase view, string member)
        {
            // The view model is used as a string-keyed dictionary and the member read by key.
            return ((IDictionary<string, object>)view.Model)[member];
        }

        [Fact]
        public void RowActionsAreThoseTheReportShowsAndThePortalRuns()
        {
            string type = "Tests.RowActions." + Guid.NewGuid();
            StoreAction(type, "Edit", "EditView", showDescription: true);
            StoreAction(type, "Archive", "ArchiveView");
            // Edit shows its description on the report, Archive only has a handler, Ship is manual
            // with no handler; only Edit is expected among the headers.
            StoreAction(type, "Ship", null, manual: true);

            ViewResult view = (ViewResult)Page("GetReportRowDescriptionAndAction").GetReportRowDescriptionAndAction("grid1", type, "o1", "Reports");
            Assert.Equal(new[] { "Edit" }, ((EntityDescriptionAndActions)view.Model).ActionHeaders.Select(a => a.Name));
            Assert.True((bool)view.ViewBag.hasAction);
        }

        [Fact]
        public void GroupActionsCountTheSelectedEntitiesOfferingThem()
        {
            string type = "Tests.GroupActions." + Guid.NewGuid();
            StoreAction(type, "Approve", "ApproveView", group: true);
            StoreAction(type, "Edit", "EditView");
            // Two selected entities: one of this test's type and one of another type.
            string selection = "[{\"EntityTypeName\":\"" + type + "\",\"EntityId\":\"o1\"},{\"EntityTypeName\":\"Tests.Other\",\"EntityId\":\"o2\"}]";

            ViewResult view = (ViewResult)Page("GetGroupActions").GetGroupActions(selection, "grid1");
            // One of the two selected entities offers Approve, hence "1/2"; Edit is not a group
            // action and is absent.
            Assert.Equal(new[] { "Approve  1/2" }, ((EntityDescriptionAndActions)view.Model).Actions.Select(a => a.ActionGroupName));
        }

        [Fact]
        public void FolderActionsLeaveOutNavigatableFoldersWhenAsked()
        {
            // "N" format gives a hyphen-free id; action names end with it so this test's actions
            // can be picked out.
            string id = Guid.NewGuid().ToString("N");
            // Each tuple is name, IsFolder, Navigatable.
            foreach (var a in new[] { ("Open", true, true), ("Sub", true, false), ("Rename", false, false) })
                new ORM<EntityTypeAction>().Store(new EntityTypeAction { ActionUniqueName = id + "|" + a.Item1, EntityTypeName = typeof(Folder).FullName, Name = a.Item1 + " " + id,
                    ActionType = EntityActionType.Navigation, MvcHandlerName = "FolderView", IsFolder = a.Item2, Navigatable = a.Item3 });

            // With true, navigatable folders are left out: "Open" (folder, navigatable) is
            // dropped, "Sub" (folder, not navigatable) and "Rename" stay.
            JsonResult json = Page("BuildActions").BuildActions("f1", "folder-" + id, true);
            IEnumerable<string> names = ((ZalvoVia.MVC.Host.Controllers.ActionsWrapper[])json.Data).Single().ActionsHeader.Select(a => a.Name).Where(n => n.EndsWith(id));
            // Sorted because the order of returned actions is not part of the check.
            Assert.Equal(new[] { "Rename " + id, "Sub " + id }, names.OrderBy(n => n));
        }

        [Fact]
        public void CellsMergeShowsTheEditedInputsInItsTemplate()
        {
            PageController page = Page("GetCellsMergeOutput");
            string mergeId = Guid.NewGuid().ToString();
            new ORM<TorveNor.Design.Text.Cells.CellsMerge>().Store(new TorveNor.Design.Text.Cells.CellsMerge { CellsMergeId = mergeId, Template = new TorveNor.Design.Report.Matrix.IntersectionTemplate.TableTemplate() });
            // The inputs reach the action as an edit object context string holding Customer =
            // "Acme".
            string inputs = TorveNor.Design.Form.FormEditService.Instance.GetEditObjectContext(ZalvoVia.Security.ContextHolder.GetCurrentUserContext(),
                new DataPair("Inputs", new[] { new DataPair("Customer", "Acme") }));

            IntersectionTemplate cell = ((IntersectionTemplate[])((ViewResult)page.GetCellsMergeOutput(mergeId, inputs, null)).Model).Single();
            // The edited input appears as the cell's Customer value.
            Assert.Equal("Acme", cell.Values.Single(v => v.Name == "Customer").OutputValue);
            Assert.NotNull(cell.TableTemplate);
        }

        [Fact]
        public void TextOutputMergesTheTemplateAndKeepsTheSearchedRows()
        {
            // The template shows column i, " in ", then column r; the image adds nothing to
            // ItemText.
            StoredReport report = StoreReport("<input name=\"i\"> in <input name=\"r\"><img src=\"box.png\">");

            ViewResult view = (ViewResult)Page("GetTextReportOutput").GetTextReportOutput(new TextOutputModel { reportId = report.ReportId, folderId = "Reports", outputMode = "Text", searchString = "bolts", instanceID = "text1" });
            ReportTextOutput[] items = (ReportTextOutput[])Expando(view, "items");
            // Searching "bolts" keeps the three Bolts rows, each rendered as item then region.
            Assert.Equal(new[] { "Bolts in East", "Bolts in North", "Bolts in West" }, items.Select(i => i.ItemText).OrderBy(t => t));
            Assert.True((bool)view.ViewData["hasTextSummary"]);
        }

        [Fact]
        public void RichTextOutputEncodesTheValues()
        {
            StoredReport report = StoreReport(blurbTemplate: "<b><input name=\"i\"></b>");
            // The report's first filter value is the batch; an order stored with it joins the
            // report.
            string batch = (string)report.Definition.Configuration.FilterValues[0].OutputValue;
            new ORM<ReportTestOrder>().Store(new ReportTestOrder { Batch = batch, Region = "South", Item = "Nuts & Bolts", Quantity = 4 });
            PageController page = Page("GetTextReportOutputAsPerRTEFilters");
            string contextId = new ReportViewServiceClient().BuildReportViewInfo(ZalvoVia.Security.ContextHolder.GetCurrentUserContext(), report.ReportId, "Reports", null, null, null, 0, ReportTextOutputType.None).ContextId;

            ViewResult view = (ViewResult)page.GetTextReportOutputAsPerRTEFilters("Blurb", report.ReportId, "Reports", contextId, "blurb1");
            ReportTextOutput[] rows = (ReportTextOutput[])Expando(view, "reportRows");
            // Six orders from the stored report plus the added one give 7.
            Assert.Equal(7, rows.Length);
            // The ampersand in the value is encoded as &amp; inside the bold template.
            Assert.Contains(rows, r => r.ItemText == "<b>Nuts &amp; Bolts</b>");
            Assert.True((bool)view.ViewData["hasBlurbSummary"]);
        }

        [Fact]
        public void CellsOutputGivesACellAReportRow()
        {
            StoredReport report = StoreReport();

            ViewResult view = (ViewResult)Page("GetCellReportOutput").GetCellReportOutput(new TextOutputModel { reportId = report.ReportId, folderId = "Reports", outputMode = "Cells", instanceID = "cells1" });
            IntersectionTemplate[] cells = (IntersectionTemplate[])view.Model;
            // One cell per order: six orders with quantities 1, 2, 3, 5, 7 and 9.
            Assert.Equal(6, cells.Length);
            Assert.All(cells, c => Assert.Equal(typeof(ReportTestOrder).FullName, c.Actions[0].EntityTypeName));
            Assert.Equal(new object[] { 1, 2, 3, 5, 7, 9 }, cells.Select(c => c.Values.Single(v => v.Name == "q").OutputValue).OrderBy(q => q));
        }

        [Fact]
        public void TextSearchNarrowsTheOpenedReportsRows()
        {
            StoredReport report = StoreReport();
            PageController page = Page("GetTextOutputReportData");
            string contextId = new ReportViewServiceClient().BuildReportViewInfo(ZalvoVia.Security.ContextHolder.GetCurrentUserContext(), report.ReportId, "Reports", null, null, null, 0, ReportTextOutputType.None).ContextId;

            // The search string "nuts" narrows the rows of the already opened view found by
            // contextId.
            ViewResult view = (ViewResult)page.GetTextOutputReportData(new TextOutputModel { reportId = report.ReportId, folderId = "Reports", reportViewContext = contextId, outputMode = "Text", searchString = "nuts", groupNo = 2 });
            ReportTextOutput[] items = (ReportTextOutput[])Expando(view, "Items");
            // Each item reads region, item and quantity; only East and West have Nuts.
            Assert.Equal(new[] { "East Nuts 3", "West Nuts 7" }, items.Select(i => i.ItemText).OrderBy(t => t));
        }

        [Fact]
        public void ChartSeriesSumTheReportsGroups()
        {
            StoredReport report = StoreReport();
            // A clustered column chart grouped by column r, one group per region.
            ChartArrayModel chart = new ChartArrayModel { ReportId = report.ReportId, FoldeId = "Reports", ChartType = ChartType.Clustered_Column, GroupingField = new List<string> { "r" } };

            DataPair response = (DataPair)Page("GetChartArray").GetChartArray(chart).Data;
            List<ChartAggregatedItem> sums = ((KeyValuePair<string, List<ChartAggregatedItem>>[])response.OutputValue).Single(s => s.Key == "Total quantity").Value;
            // The "Total quantity" series sums quantity over each region's rows; East comes to 17.
            Assert.Equal(17m, sums.Single(i => i.Label == "East").Value);
            // The response's Name matches the context id left on the chart model after the call.
            Assert.Equal(chart.ReportContextId, response.Name);
        }
    }
}
