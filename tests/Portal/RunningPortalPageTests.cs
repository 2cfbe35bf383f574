using System;
using System.Diagnostics;
using System.Net;
using TorveNor.Data.ORMapper;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.Folder;
using Welnotec.Components;
using Welnotec.Designers.Forms.Containers;
using Xunit;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;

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
            SilverVerticalStack stack = new SilverVerticalStack();
            stack.Children.Add(new SilverStackChildInfo(new SilverLabel { Text = "Welcome to the team" }));
            ElementRegistration page = new ElementRegistration { ComponentRegistrationId = Guid.NewGuid().ToString(), EntityName = "Overview", ElementType = ElementType.Page, EntityFolderID = folderId };
            page.SetData(ObjectGraphSerializer.Serialize(new SilverlightPageViewModel { Root = stack }));
            new ORM<ElementRegistration>().Store(page);

            int configurationPort = Tests.Server.HostJobsTests.FreePort();
            AppDomain domain = AppDomain.CreateDomain("RunningPortalPage", null, AppDomain.CurrentDomain.SetupInformation);
            domain.SetData("port", configurationPort);
            domain.SetData("http", Settings.GetSettings().HttpEndpointPort.Value);
            domain.DoCallBack(ConfigurationService.Open);
            int port;
            string dir;
            Process portal = StartPortal(configurationPort, out port, out dir);
            try
            {
                CookieContainer cookies = new CookieContainer();
                Body(Get(port, "/Home/Index?UserId=admin@localhost&Password=admin", cookies));

                string shown = Body(Get(port, "/HtmlPage/Page/Index?isSLPage=false&folderId=" + folderId, cookies));
                Assert.Contains("data-page-name=\"Overview\"", shown);
                Assert.Contains(">Welcome to the team</span>", shown);
                Assert.Contains("<td>ZalvoVia</td>", Body(Get(port, "/HtmlPage/Page/ShowAssemblies", cookies)));

                HttpWebResponse failed = Get(port, "/HtmlPage/Page/DisplayForm?formId=nope&flowTrackingId=nope", cookies);
                Assert.Equal(HttpStatusCode.InternalServerError, failed.StatusCode);
                Assert.Contains("<h1 class=\"error-message\">NO ELEMENT IS STORED AS &#39;NOPE&#39;</h1>", Body(failed));
            }
            finally
            {
                Stop(portal, dir);
            }
        }
    }
}
