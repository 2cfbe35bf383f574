using System;
using System.Net;
using TorveNor.Design.Report;
using TorveNor.ServiceLayer.Services.Folder;
using Welnotec.Components;
using Xunit;

namespace Tests.Portal
{
    public partial class RunningPortalTests
    {
        /// <summary>A folder's stored page rendered by PageController in the running portal, its assemblies page, and a failing request answered by the error page.</summary>
        [Fact]
        public void PortalRendersAFoldersPageAndTheErrorPage()
        {
            string folderId = Guid.NewGuid().ToString();
            FolderService.Instance.EnsureFolder(folderId, "Team", null);
            StorePage(folderId, "Overview", new SilverLabel { Text = "Welcome to the team" });

            LoggedIn((port, cookies) =>
            {
                string shown = Body(Get(port, "/HtmlPage/Page/Index?isSLPage=false&folderId=" + folderId, cookies));
                Assert.Contains("data-page-name=\"Overview\"", shown);
                Assert.Contains(">Welcome to the team</span>", shown);
                Assert.Contains("<td>ZalvoVia</td>", Body(Get(port, "/HtmlPage/Page/ShowAssemblies", cookies)));

                HttpWebResponse failed = Get(port, "/HtmlPage/Page/DisplayForm?formId=nope&flowTrackingId=nope", cookies);
                Assert.Equal(HttpStatusCode.InternalServerError, failed.StatusCode);
                Assert.Contains("<h1 class=\"error-message\">NO ELEMENT IS STORED AS &#39;NOPE&#39;</h1>", Body(failed));
            });
        }

        /// <summary>Home's ShowPage shows a stored page's components, Home's RunReport the first rows of a stored report (a stored report is its element).</summary>
        [Fact]
        public void HomeShowsAStoredPageAndRunsAStoredReport()
        {
            string pageId = StorePage(null, "Greeting", new SilverTextBox { StaticInput = true, Text = "Hello there" });
            StoredReport report = Tests.Report.ReportViewServiceTests.StoreOrdersReport(Guid.NewGuid().ToString());

            LoggedIn((port, cookies) =>
            {
                Assert.Contains("value=\"Hello there\" />", Body(Get(port, "/Home/ShowPage?pageId=" + pageId, cookies)));
                string run = Body(Get(port, "/Home/RunReport?folderId=Reports&reportId=" + report.ReportId, cookies));
                Assert.Contains("<h3 class=\"report-name\">Orders</h3>", run);
                Assert.Matches("<td>(East|West|North)</td>\\s*<td>(Bolts|Nuts|Pins)</td>", run); // the first page of the (unsorted) rows
            });
        }
    }
}
