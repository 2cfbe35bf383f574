/*
 * Drives PageController's other report outputs as MVC would call them: text, blurb, cells, tile,
 * calendar, charts, matrix, save, print and mail exports, drill-down, grid paging and approvers.
 * The static constructor points the server at the portal folder and logs in once for the whole
 * class, and Page builds a new controller on that shared session for each call. Each test gets its
 * own stored orders report, and OpenView builds a report view context for it directly through the
 * service client. The returned ContextId is what the actions take as their report context.
 * Expected values trace the six stored orders, shown two to a page.
 */
using System;
using System.IO;
using System.Linq;
using System.Web.Mvc;
using Decisions.Model;
using Decisions.Silverlight.UI.Forms;
using Decisions.Models;
using Newtonsoft.Json;
using TorveNor.Data.ORMapper;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.Page;
using TorveNor.Design.Report;
using TorveNor.Design.Report.Service;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.Design.Report.Tiles;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Utilities;
using Welnotec.Components;
using Welnotec.Components.Page.ReportViewer;
using Welnotec.Designers.Forms.Containers;
using Xunit;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using ZalvoVia.Mvc.Host.Models;

namespace Tests.Portal
{
    /// <summary>
    /// PageController's report views, matrix, save and print as MVC calls them, on the stored orders report of
    /// ReportViewServiceTests (the logged-in default administrator; PostgreSQL of scripts/start-db.sh).
    /// </summary>
    [Collection("Server")]
    public class PageReportViewsTests
    {
        /// <summary>
        /// Shared by every test of the class and set once, in the static constructor.
        /// </summary>
        static readonly SessionUserContext session;
        /// <summary>
        /// An instance field, so each test, run on its own instance, stores its own batch of
        /// orders.
        /// </summary>
        readonly StoredReport report = Tests.Report.ReportViewServiceTests.StoreOrdersReport(Guid.NewGuid().ToString());

        static PageReportViewsTests()
        {
            // Runs before Login, once, before any test uses the session.
            ServerFixture.UsePortalFolder();
            session = ServerFixture.Login();
        }

        static PageController Page(string query = "")
        {
            // The optional query becomes the request's query string.
            return ServerFixture.Request(new PageController(), session, "/HtmlPage/Page", query);
        }

        string OpenView(ReportViewConfiguration configuration = null)
        {
            // Asks for HTML text output from page 0, with an optional configuration, and keeps
            // only the context ID.
            return new ReportViewServiceClient().BuildReportViewInfo(session, report.ReportId, report.FolderId, null, null, configuration, 0, ReportTextOutputType.Html).ContextId;
        }

        [Fact]
        public void TextBlurbAndCellsOfTheReportRows()
        {
            // The configuration's Sorts hold the single entry q, as given.
            string contextId = OpenView(new ReportViewConfiguration { Sorts = new[] { "q" } });
            ReportContextInfo text = (ReportContextInfo)((ViewResult)Page().RenderTextView(new LoadReportDataModel { ReportContextId = contextId, FolderId = report.FolderId, ReportOutputType = "Text", PageIndex = 1, SearchKey = "pins" })).Model;
            // Searching pins on page 1 leaves one line, East Pins 9.
            Assert.Equal("East Pins 9", text.ReportViewResult.TextOutput.Single().ItemText);

            ReportContextInfo blurb = (ReportContextInfo)((ViewResult)Page().RenderBlurbView(new LoadReportDataModel { ReportContextId = contextId, IsRefresh = true, PageIndex = 1 })).Model;
            // IsRefresh reloads page 1, which holds two orders.
            Assert.Equal(2, blurb.ReportViewResult.BlurbOutput.Length);

            ReportContextInfo cells = (ReportContextInfo)((ViewResult)Page().RenderCellsView(new LoadReportDataModel { ReportContextId = contextId, ReportOutputType = "Cells", PageIndex = 2 })).Model;
            // The second cell of page 2 holds East, Nuts, 3.
            Assert.Equal(new object[] { "East", "Nuts", 3 }, cells.Cells[1].CellData.Select(d => d.OutputValue));
        }

        [Fact]
        public void TileOfAReportView()
        {
            PageController page = Page();
            // A tile of type ReportTestOrder over the opened view counts all six rows.
            Tile tile = (Tile)((ViewResult)page.RenderTileReportView("ReportTestOrder", report.ReportId, report.FolderId, OpenView(), "c1")).Model;
            Assert.Equal(6, tile.Count);
        }

        [Fact]
        public void CalendarShowsTheRowsOnTheirDays()
        {
            // Everything but the instance, folder, report and date is left null, and the date
            // picks the month shown.
            ViewResult view = (ViewResult)Page().RenderCalenderView("i1", report.FolderId, report.ReportId, null, null, null, null, null, new DateTime(2026, 3, 10));
            CalendarViewModel calendar = (CalendarViewModel)view.Model;
            // The first day of that month holds one order and the second holds five, so all six
            // rows land on their days.
            Assert.Equal(1, calendar.CalanderDays.Single(d => d.Day == new DateTime(2026, 3, 1)).ItemCount);
            Assert.Equal(5, calendar.CalanderDays.Single(d => d.Day == new DateTime(2026, 3, 2)).ItemCount);
        }

        [Fact]
        public void ChartOfAKindTheReportLacksCountsTheField()
        {
            PageController page = Page();
            // The report has no count field, so the chart counts Region itself.
            ViewResult view = (ViewResult)page.DisplayChartForReport("By region", report.ReportId, report.FolderId, "i1", "Simple Bar Chart", "", OpenView(), "Region", "", "Data");
            ChartDisplayModel chart = (ChartDisplayModel)view.Model;
            Assert.Equal("~/Areas/HtmlPage/Views/Page/_SimpleBarChart.cshtml", view.ViewName);
            Assert.Equal("Count(Region)", chart.ChartInformation.FieldsDefinition.Single().OutputName);
            // The view bag still carries the no-data message alongside the chart.
            Assert.Equal("No Data Available", view.ViewBag.noDataMessege);
            // A Gauge chart with no report or folder still yields gauge information.
            Assert.IsType<GaugeChartInfo>(((ChartDisplayModel)((ViewResult)page.DisplayChartForReport("Dial", null, null, "i1", "Gauge", "", OpenView(), "Quantity", null, null)).Model).ChartInformation);
        }

        [Fact]
        public void AddChartDialogOffersTheCountByFieldFirstThenTheSubTotals()
        {
            var dialog = (ZalvoVia.Mvc.Host.Areas.HtmlPage.Models.AddChartDialogContent)((ViewResult)Page().AddAdHocChartWindow(report.ReportId, report.FolderId, "c1", "i1", null, null)).Model;
            // The count by field comes before the sub-totals.
            Assert.Equal(new[] { "Count", "Sum" }, dialog.Definitions.Select(d => d.TypeOfCalc.ToString()));
            Assert.Contains(new System.Collections.Generic.KeyValuePair<ChartType, string>(ChartType.SimpleBarChart, "Simple Bar Chart"), dialog.KnownCharts);
            // NoChart is left out of the offered kinds.
            Assert.DoesNotContain(dialog.KnownCharts, c => c.Key == ChartType.NoChart);
        }

        [Fact]
        public void MatrixHidesARowAndItsAddWizardOffersTheFields()
        {
            PageController page = Page();
            // The JSON holds only the report ID; the dynamic model's reportContextId is kept for
            // the calls that follow.
            dynamic matrix = ((ViewResult)page.LoadMatrixReport("{\"ReportId\":\"" + report.ReportId + "\"}", report.FolderId, report.ReportId, "h1", "c1")).Model;
            string contextId = matrix.reportContextId;
            // Matrix values are decimals, so the East and Pins intersection is 9m.
            Assert.Equal(9m, ((TorveNor.Design.Report.Matrix.Output)matrix.output).IntersectionData.Single(i => i.Row.Name == "East" && i.Column.Name == "Pins").ComputedValue);

            // Hides the row East of the matrix context, with the remaining arguments as given.
            dynamic hidden = ((ViewResult)page.ShowHideMatrixRowCol(report.FolderId, report.ReportId, "*Null*", "h1", "c1", null, contextId, "East", "East", "Row", null, "false", "true")).Model;
            Assert.DoesNotContain(((TorveNor.Design.Report.Matrix.Output)hidden.output).Rows, r => r.Name == "East");

            MatrixAddWizard wizard = (MatrixAddWizard)((ViewResult)page.RunAddWizard("c1", contextId, "false", null, null)).Model;
            // The wizard reports Region's field type by its full .NET name.
            Assert.Equal("System.String", wizard.ReportFieldInfos.Single(f => f.FieldName == "Region").TypeName);
            // Asks for the dimensions of a string field and expects a select.
            Assert.Contains("Select", ((ContentResult)page.GetDimensionsForType("System.String", "Region", "true")).Content);
        }

        [Fact]
        public void SaveAsMyCopyStoresTheUsersReport()
        {
            string contextId = OpenView();
            // SaveAsMyCopy stores a copy named My orders from the opened context.
            Page().OnSaveReport(new ReportViewModel { ReportID = report.ReportId, FolderId = report.FolderId, InstanceID = "i1", InitialData = "{}" }, "My orders", "SaveAsMyCopy", contextId);
            // Matching the first filter value picks this test's copy out of same-named copies that
            // other tests store in the folder.
            StoredReport copy = new ORM<StoredReport>().Fetch(new WhereCondition[] { new FieldWhereCondition("folder_id", QueryMatchType.Equals, report.FolderId) }, false, true)
                .Single(r => r.ReportName == "My orders" && r.Owner == session.UserName && r.Definition.Configuration.FilterValues[0].OutputValue.Equals(report.Definition.Configuration.FilterValues[0].OutputValue));
            // The copy keeps the entity type of the orders.
            Assert.Equal(typeof(Tests.Report.ReportTestOrder).FullName, copy.Definition.EntityTypeName);
        }

        [Fact]
        public void PrintPreviewExportsTheMatrixToExcelAndPdf()
        {
            string contextId = OpenView();
            // The action returns the ID of the folder it exported into, under ExportDirectory.
            string folderId = (string)((JsonResult)Page().PrintButtonPreview(new PrintExportModel { FolderId = report.FolderId, PageOrReportContextId = contextId, PrintExporterType = "xls", SelectedView = "Matrix" })).Data;
            // The xlsx file is a zip archive, and its first sheet's XML holds the cell texts.
            using (var xlsx = System.IO.Compression.ZipFile.OpenRead(Path.Combine(PrintExportService.ExportDirectory, folderId, "report.xlsx")))
            using (var sheet = new StreamReader(xlsx.GetEntry("xl/worksheets/sheet1.xml").Open()))
                Assert.Contains("<t>East</t>", sheet.ReadToEnd());

            // The PDF module loaded, as the server loads its modules.
            Assert.Contains(typeof(PDFCreator.PDFExportRenderer), TorveNor.Utilities.TypeUtilities.FindAllPublicTypes(typeof(IPDFExportRenderer)));
            // The same context, exported as a PDF of the data grid.
            folderId = (string)((JsonResult)Page().PrintButtonPreview(new PrintExportModel { FolderId = report.FolderId, PageOrReportContextId = contextId, PrintExporterType = "pdf", SelectedView = "Data Grid" })).Data;
            Assert.StartsWith("%PDF-", File.ReadAllText(Path.Combine(PrintExportService.ExportDirectory, folderId, "report.pdf")));
        }

        [Fact]
        public void PrintPreviewPrintsAStoredPageWithItsValues()
        {
            // A page of a label, a text box bound to Name and a report viewer showing the stored
            // report.
            SilverVerticalStack stack = new SilverVerticalStack();
            stack.Children.Add(new SilverStackChildInfo(new SilverLabel { Text = "Customer" }));
            stack.Children.Add(new SilverStackChildInfo(new SilverTextBox { DataName = "Name" }));
            stack.Children.Add(new SilverStackChildInfo(new ReportViewerPart { DefaultReportID = report.ReportId }));
            // The page is serialized and read back before it is stored, and the text box's
            // ComponentId is read from that copy.
            SilverlightPageViewModel page = ObjectGraphSerializer.Deserialize(ObjectGraphSerializer.Serialize(new SilverlightPageViewModel { Root = stack }), new SilverlightPageViewModel());
            string pageId = PageRenderTests.Store(report.FolderId, "Order", ElementType.Page, page);
            // the page's current values, by component id, as the portal sends them
            string data = "{\"" + page.Root.GetChildren<SilverTextBox>().Single().ComponentId + "\":[{\"Name\":\"Name\",\"OutputValue\":\"Ann\"}]}";
            // Exports the stored page in the given type and returns the file path up to report.,
            // to which the caller adds the extension.
            Func<string, string> print = type => Path.Combine(PrintExportService.ExportDirectory, (string)((JsonResult)Page().PrintButtonPreview(new PrintExportModel
                { FolderId = report.FolderId, PageOrReportContextId = pageId, IsPage = true, PrintExporterType = type, Data = data })).Data, "report.");

            string html = File.ReadAllText(print("html") + "html");
            Assert.Contains("<td>Customer</td>", html);
            Assert.Contains("<td>Ann</td>", html);
            // The embedded report prints as rows of the table.
            Assert.Contains("<tr><td>East</td><td>Pins</td><td>9</td></tr>", html);
            using (var xlsx = System.IO.Compression.ZipFile.OpenRead(print("xls") + "xlsx"))
            using (var sheet = new StreamReader(xlsx.GetEntry("xl/worksheets/sheet1.xml").Open()))
                Assert.Contains("<t>Ann</t>", sheet.ReadToEnd());
            Assert.Contains(typeof(PDFCreator.PDFExportRenderer), TorveNor.Utilities.TypeUtilities.FindAllPublicTypes(typeof(IPDFExportRenderer))); // loaded, as the server loads PDFCreator
            Assert.StartsWith("%PDF-", File.ReadAllText(print("pdf") + "pdf"));
        }

        [Fact]
        public void MailedExportArrivesWithItsAttachment()
        {
            string subject = Guid.NewGuid().ToString();
            // Opening the mail window exports the matrix as HTML and gives the folder it exported
            // into.
            var window = (SendEmailModel)((ViewResult)Page().GetSendEmailWindow(new PrintExportModel { FolderId = report.FolderId, PageOrReportContextId = OpenView(), PrintExporterType = "html", SelectedView = "Matrix" })).Model;
            // Sends the file exported into that folder.
            Page().SendExportedFileInEmail(new SendEmailModel { To = "manager@example.com", Subject = subject, Message = "Orders", ExportedFolderId = window.ExportedFolderId });

            // Received by the SMTP server of Web.config's mailSettings: scripts/start-mail.sh's, which keeps each message in run/mail.
            var mail = Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../run/mail/new")).Select(File.ReadAllText).Single(m => m.Contains("Subject: " + subject));
            Assert.Contains("X-RcptTo: manager@example.com", mail);
            Assert.Contains("content-disposition: attachment; filename=report.html", mail);
            // MIME base64 splits lines at 76 characters, so the first line of the encoded
            // attachment must appear as-is in the mail.
            Assert.Contains(Convert.ToBase64String(File.ReadAllBytes(Path.Combine(PrintExportService.ExportDirectory, window.ExportedFolderId, "report.html"))).Substring(0, 76), mail);
        }

        [Fact]
        public void DrillDownIntoACalendarDayLoadsItsRows()
        {
            string contextId = OpenView();
            // A start and end on the same day drill into that one day.
            var drill = new ReportDrillDownModel { ReportId = report.ReportId, FolderId = report.FolderId, DrillDownFrom = "Calendar", DrillDownMode = "Data",
                CalendarStartDate = new DateTime(2026, 3, 1), CalendarEndDate = new DateTime(2026, 3, 1) };
            ReportViewCommonModel model = (ReportViewCommonModel)((ViewResult)Page().RenderDrillDownReport(drill, contextId)).Model;
            // That day holds one order.
            Assert.Equal(1, model.ReportContextInfo.ReportViewContext.ReportViewResult.RowCount);

            // Reloading the grid with the same drill settings, on the context of the drill-down's
            // model, finds the same row.
            JsonResult rows = Page().ReportLoad(JsonConvert.SerializeObject(drill), model.ReportViewerModel.ReportContextId);
            Assert.Equal(1, (int)rows.Data.GetType().GetProperty("records").GetValue(rows.Data));
        }

        [Fact]
        public void GridLoadsTheAskedPage()
        {
            var drill = new ReportDrillDownModel { ReportId = report.ReportId, FolderId = report.FolderId, InstanceId = "i1" };
            // Both paging arguments are 2, and the reply's page is 2.
            JsonResult rows = Page().ReportLoad(JsonConvert.SerializeObject(drill), OpenView(), 2, 2);
            Assert.Equal(2, (int)rows.Data.GetType().GetProperty("page").GetValue(rows.Data));
        }

        [Fact]
        public void ApprovalListFindsTheAdministrator()
        {
            // Searching admin@ finds the default account by its email address, as a User approver.
            JsonResult result = Page().GetApprovalList("admin@");
            Assert.Contains(((System.Collections.Generic.List<Approver>)result.Data), a => a.ApproverType == "User" && a.ApproverName == Settings.GetSettings().DefaultAccountEmailAddress);
        }
    }
}
