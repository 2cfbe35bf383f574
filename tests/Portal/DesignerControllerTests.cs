/*
 * Checks the report designer's quick-add-column step as DesignerController serves it. The test
 * stores the orders report, builds its view info to get a context id, and calls the action through
 * ServerFixture.Request with PortalControllersTests' session. The "Server" collection keeps it
 * from running in parallel with other xUnit tests in that collection.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using TorveNor.Design.Report;
using TorveNor.Design.Report.Service;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.ServiceLayer.Utilities;
using Xunit;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers;

namespace Tests.Portal
{
    /// <summary>DesignerController (the report toolbox) as MVC calls it, on the stored orders report of ReportViewServiceTests.</summary>
    [Collection("Server")]
    public class DesignerControllerTests
    {
        [Fact]
        public void QuickAddColumnListsTheReportsFields()
        {
            StoredReport report = Tests.Report.ReportViewServiceTests.StoreOrdersReport(Guid.NewGuid().ToString());
            // Only the ContextId of the built view is kept, and it is what the controller action
            // takes to find the report.
            string contextId = new ReportViewServiceClient().BuildReportViewInfo(new SystemUserContext(), report.ReportId, report.FolderId, null, null, null, 0, ReportTextOutputType.Html).ContextId;

            JsonResult result = (JsonResult)ServerFixture.Request(new DesignerController(), PortalControllersTests.session, "/HtmlPage/Designer/GetQuickAddColumnStep").GetQuickAddColumnStep(contextId, "addColumn");

            Assert.Equal(JsonRequestBehavior.AllowGet, result.JsonRequestBehavior);
            // The report's fields have to include these three names, and more fields are allowed.
            Assert.Subset(((ReportFieldInfo[])result.Data).Select(f => f.FieldName).ToList().ToHashSet(), new[] { "Region", "Item", "Quantity" }.ToHashSet());
        }
    }
}
