/*
 * Tests PageController actions by building each controller bound to one logged-in session through
 * ServerFixture.Request, calling an action directly and casting its ActionResult to read the
 * model, view name or response. Each test seeds its own data before the call. Pages and designer
 * items go through Store, service catalog items through the ORM, and reports through
 * ReportViewServiceTests. Tab panels and matrices go into their caches. Each test makes new GUID
 * ids for its folders and components, so rows stored by other tests never fall inside what its
 * assertions read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Decisions.Silverlight.UI.Forms;
using TorveNor.Data.ORMapper;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.Report;
using TorveNor.Design.Report.Service;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Services.Portal;
using TorveNor.ServiceLayer.Services.ServiceCatalog;
using TorveNor.ServiceLayer.Utilities;
using Welnotec.Components;
using Welnotec.Components.Page.Matrix;
using Welnotec.Designers.Forms.Containers;
using Xunit;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Models;

namespace Tests.Portal
{
    /// <summary>
    /// PageController's page, component, form, error, service catalog, designer folder, tab container and matrix jobs as
    /// MVC calls them: a request of the logged-in default administrator; the core's services hosted as the server hosts them.
    /// </summary>
    [Collection("Server")]
    public class PageRenderTests
    {
        /// <summary>
        /// One session for every test in the class, set once by the static constructor and read by
        /// Page and by the direct service calls.
        /// </summary>
        static readonly SessionUserContext session;

        /// <summary>
        /// Runs once before the first test: the portal folder is put in use first, and the login
        /// after it.
        /// </summary>
        static PageRenderTests()
        {
            ServerFixture.UsePortalFolder();
            session = ServerFixture.Login();
        }

        public PageRenderTests()
        {
            // xUnit builds a new instance for each test, so Restore runs before every test and
            // hosts the services again if an earlier test closed them.
            ServerFixture.Restore();
        }

        static PageController Page()
        {
            // Each call returns a new controller and request for "/HtmlPage/Page". Tests that read
            // the controller afterwards, such as its Response, keep the one instance instead of
            // calling Page again.
            return ServerFixture.Request(new PageController(), session, "/HtmlPage/Page");
        }

        /// <summary>
        /// Stores an ElementRegistration under a new GUID and returns that id. A null definition
        /// stores no data, as the designer tests do for their items. The thumbnail is kept on the
        /// registration as given.
        /// </summary>
        internal static string Store(string folderId, string name, ElementType type, object definition = null, byte[] thumbnail = null)
        {
            ElementRegistration registration = new ElementRegistration { ComponentRegistrationId = Guid.NewGuid().ToString(), EntityName = name, ElementType = type, EntityFolderID = folderId, Thumbnail = thumbnail };
            // The definition is serialized into the registration's data only when one is given.
            if (definition != null) registration.SetData(ObjectGraphSerializer.Serialize(definition));
            new ORM<ElementRegistration>().Store(registration);
            return registration.ComponentRegistrationId;
        }

        [Fact]
        public void RendersAndPreviewsAFoldersStoredPage()
        {
            string folderId = Guid.NewGuid().ToString();
            FolderService.Instance.EnsureFolder(folderId, "Team", null);
            SilverVerticalStack stack = new SilverVerticalStack();
            stack.Children.Add(new SilverStackChildInfo(new SilverLabel { Text = "Welcome" }));
            stack.Children.Add(new SilverStackChildInfo(new SilverTextBox { ComponentName = "Name" }));
            // The page's root stack holds a label and a text box. Only the label's text is checked
            // below, through the stack's direct children.
            Store(folderId, "Overview", ElementType.Page, new SilverlightPageViewModel { Root = stack });

            // Index with this folder id, no second argument and false returns a partial view whose
            // model is the stored page, named after the registration's EntityName.
            PartialViewResult shown = (PartialViewResult)Page().Index(folderId, null, false);
            SilverlightPageViewModel page = (SilverlightPageViewModel)shown.Model;
            Assert.Equal("Overview", page.PageName);
            Assert.Equal(new[] { "Welcome" }, page.Root.GetChildrenOneLevel<SilverLabel>().Select(l => l.Text));
            // every component has its view (Areas/HtmlPage/Views/Page/<MVCViewName>.cshtml)
            Assert.True(page.HasAllViews);
            // PreviewPage of the same folder yields the same page name.
            Assert.Equal("Overview", ((SilverlightPageViewModel)((PartialViewResult)Page().PreviewPage(folderId, null)).Model).PageName);

            // A folder id that was never created gives HttpNotFoundResult rather than an
            // exception.
            Assert.IsType<HttpNotFoundResult>(Page().Index(Guid.NewGuid().ToString(), null, false));
        }

        [Fact]
        public void MobileFolderDataLeavesTheSessionsFolderWhole()
        {
            string folderId = Guid.NewGuid().ToString();
            FolderService.Instance.EnsureFolder(folderId, "Team", null);
            // Two pages are stored in this order, and the cache check below expects the same
            // order.
            foreach (string name in new[] { "First", "Second" })
            {
                SilverVerticalStack stack = new SilverVerticalStack();
                stack.Children.Add(new SilverStackChildInfo(new SilverLabel { Text = name }));
                Store(folderId, name, ElementType.Page, new SilverlightPageViewModel { Root = stack });
            }
            // The returned result is not read. Only the folder data in the session cache is
            // checked after the call.
            Page().GetFilteredFolderViewDataForMobile(folderId);
            // the folder the session caches keeps its pages for the next request
            Assert.Equal(new[] { "First", "Second" }, SessionSpecificCache.GetFolderViewData(folderId).Pages.Select(p => p.ViewPageName));
        }

        /// <summary>A component no view is written for.</summary>
        class Unviewed : SilverLabel { }

        [Fact]
        public void DisplaysAComponentThroughItsViewOrTheUnknownItemView()
        {
            PageController controller = Page();
            // A label wrapped in SilverStackChildInfo is shown through the view named
            // SilverLabelView. Its model wraps the same label as a typed component, so its text
            // comes back unchanged.
            ViewResult label = (ViewResult)controller.DisplayComponent(new SilverStackChildInfo(new SilverLabel { Text = "Hi" }), null);
            Assert.Equal("SilverLabelView", label.ViewName);
            Assert.Equal("Hi", ((TypedSilverlightComponentModel<SilverLabel>)label.Model).TypedComponent.Text);
            // The Unviewed subclass has no view of its own, so it falls back to the unknown item
            // view, given as a full path. Here the component is passed without a
            // SilverStackChildInfo wrapper.
            Assert.Equal("~/Areas/HtmlPage/Views/Page/UnknownItemView.cshtml", ((ViewResult)Page().DisplayComponent(new Unviewed(), null)).ViewName);
        }

        [Fact]
        public void DisplaysTheFormOfARunningFlow()
        {
            string formId; Guid boxId;
            // StoreFlow returns the flow id and gives back the form id and the text box's
            // component id through out parameters.
            string flowId = FormTests.StoreFlow(out formId, out boxId);
            // Running the flow through a FormController with a query string returns a form surface
            // model whose FlowTrackingId identifies this run.
            FormSurfaceModel shown = (FormSurfaceModel)((PartialViewResult)ServerFixture.Request(new FormController(), session, "/HtmlPage/Page", "name=Ann").RunFlow(flowId, "i1")).Model;
            // Fills the user data cache for this tracking id and form before DisplayForm is called
            // with the same tracking id.
            UserDataCache.FillFormCacheAndGetModel(shown.FlowTrackingId, formId);

            ViewResult form = (ViewResult)Page().DisplayForm(formId, shown.FlowTrackingId);
            SilverlightComponentModel model = (SilverlightComponentModel)form.Model;
            Assert.Equal("SilverVerticalStackView", form.ViewName);
            Assert.True(model.IsForm);
            // The form's text box, matched by the id StoreFlow gave back, is among the container's
            // direct children.
            Assert.Contains(boxId, ((IFormContainer)model.Component).Children.OfType<SilverTextBox>().Select(b => b.ComponentId));
        }

        [Fact]
        public void CommonErrorPageShowsTheFailureWithStatus500()
        {
            // The settings are read first so that the slogan shown on the error page can be
            // compared.
            PortalSettings settings = PortalSettingsService.Instance.GetPortalSettings();
            PageController controller = Page();
            // The failure is an HttpUnhandledException wrapping the real one. The message shown is
            // the inner exception's, upper-cased: "Folder is gone" becomes "FOLDER IS GONE".
            ViewResult page = (ViewResult)controller.CommonErrorPage(new HttpUnhandledException("wrapped", new InvalidOperationException("Folder is gone")));
            ErrorModel error = (ErrorModel)page.Model;
            Assert.Equal("CommonErrorPage", page.ViewName);
            Assert.Equal("FOLDER IS GONE", error.ErrorMessage);
            Assert.Equal(settings.SloganText, error.CompanyName);
            // The status is read from the same controller whose action ran, which is why it is
            // kept in a local.
            Assert.Equal(500, controller.Response.StatusCode);

            // When the inner exception is a TimeoutException, the message shown starts with a
            // fixed timeout text instead of the inner message.
            Assert.StartsWith("Sorry, connection timeout", ((ErrorModel)((ViewResult)Page().CommonErrorPage(new Exception("call", new TimeoutException("late")))).Model).ErrorMessage);
            // ShowAssemblies returns a ViewResult directly, so its full-path view name is read
            // without a cast.
            Assert.Equal("~/Areas/HtmlPage/Views/Page/_SystemInformationAppAssembliesView.cshtml", Page().ShowAssemblies().ViewName);
        }

        [Fact]
        public void ServiceCatalogOfAFolderInItsOrder()
        {
            string folderId = Guid.NewGuid().ToString();
            ORM<ServiceCatalogItem> items = new ORM<ServiceCatalogItem>();
            // The item with order 2 is stored before the one with order 1. The result {1, 2}
            // therefore shows that the catalog is sorted by CatalogItemOrder, not by insertion.
            items.Store(new ServiceCatalogItem { ID = Guid.NewGuid().ToString(), EntityFolderID = folderId, CatalogItemOrder = 2 });
            ServiceCatalogItem first = new ServiceCatalogItem { ID = Guid.NewGuid().ToString(), EntityFolderID = folderId, CatalogItemOrder = 1 };
            items.Store(first);

            ServiceCatalogItem[] shown = (ServiceCatalogItem[])((PartialViewResult)Page().DisplayServiceCatalog(folderId, "c1", "tiles")).Model;
            Assert.Equal(new[] { 1, 2 }, shown.Select(i => i.CatalogItemOrder));
            // The description action finds the item by its ID within the folder.
            Assert.Equal(first.ID, ((ServiceCatalogItem)((ViewResult)Page().ShowServiceCatalogDescription("c1", folderId, first.ID)).Model).ID);
        }

        [Fact]
        public void DesignerFolderGroupsItemsWithoutPictureAndFiltersThem()
        {
            string folderId = Guid.NewGuid().ToString();
            Store(folderId, "Order flow", ElementType.Flowchart);
            Store(folderId, "Order page", ElementType.Page);
            // Only the report gets a thumbnail, one byte long. The flowchart and the page have
            // none.
            Store(folderId, "Stock report", ElementType.Report, null, new byte[] { 1 });

            // Of the three items, the flowchart and the pictured report are listed as items, and
            // the page without a picture lands in groupSource.
            DesignerFilteredModel view = (DesignerFilteredModel)((ViewResult)Page().RenderDesignerFolderView("c1", folderId, "i1")).Model;
            // a flowchart is always an item; a page without a picture is grouped
            Assert.Equal(new[] { "Order flow", "Stock report" }, view.itemSource.Select(i => i.Name));
            Assert.Equal("Order page", view.groupSource.Single().Name);
            // itemFilterType counts items by type name; one page is stored.
            Assert.Equal(1, view.itemFilterType["Page"]);

            // The type filter is the pipe-separated "Flowchart|Page" and the text is "order",
            // sorted by Name. The report drops out on both counts, and the two left split into
            // item and group as before.
            DesignerFilteredModel found = (DesignerFilteredModel)((ViewResult)Page().DoDesignerFiltering(folderId, "c1", "i1", "Flowchart|Page", null, "order", "Name")).Model;
            Assert.Equal(new[] { "Order flow" }, found.itemSource.Select(i => i.Name));
            Assert.Equal(new[] { "Order page" }, found.groupSource.Select(i => i.Name));
        }

        [Fact]
        public void DesignerItemsWithoutPagingShowsAllItems()
        {
            string folderId = Guid.NewGuid().ToString();
            Store(folderId, "Order flow", ElementType.Flowchart);
            Store(folderId, "Stock flow", ElementType.Flowchart);

            // With null paging arguments, both flowcharts come back, ordered by Name.
            DesignerFilteredModel view = (DesignerFilteredModel)((ViewResult)Page().RenderDesignerItem("i1", folderId, "c1", null, null, null, "Name")).Model;
            Assert.Equal(new[] { "Order flow", "Stock flow" }, view.itemSource.Select(i => i.Name));
        }

        [Fact]
        public void TabContainerPanelShownUntilItsCacheIsCleared()
        {
            string componentId = Guid.NewGuid().ToString();
            // Caches a single panel "p2" for this component id, holding a label with the text
            // "Later".
            TabContainerControlHolder.Store(componentId, new List<TabContainerControlPanelData> { new TabContainerControlPanelData { TabPanelId = "p2", Component = new SilverLabel { Text = "Later" }, ParentModel = new SilverlightComponentModel(null) } });

            // The panel's content is rendered with a typed model of its label.
            Assert.Equal("Later", ((TypedSilverlightComponentModel<SilverLabel>)((ViewResult)Page().GetTabContainersPanelData(componentId, "p2")).Model).TypedComponent.Text);
            Page().ClearTabContainerCache(componentId);
            // Once the cache is cleared, the same request returns a ContentResult with empty
            // content rather than failing.
            Assert.Equal("", ((ContentResult)Page().GetTabContainersPanelData(componentId, "p2")).Content);
        }

        [Fact]
        public void GridPageOfAStoredReport()
        {
            StoredReport report = Tests.Report.ReportViewServiceTests.StoreOrdersReport(Guid.NewGuid().ToString());
            // The stored report holds six orders, requested as in the comment below. Data is an
            // anonymous object, so its fields are read by reflection.
            object grid = Page().DisplayGridPage(report.ReportId, "Reports", null, 4, 2).Data;
            Func<string, object> field = name => grid.GetType().GetProperty(name).GetValue(grid);
            // six orders, four a page: the second (one-based) page holds two
            Assert.Equal(2, field("total"));
            Assert.Equal(2, field("page"));
            Assert.Equal(6, field("records"));
            // The second page holds the remaining rows: 6 − 4 = 2.
            Assert.Equal(2, ((Dictionary<string, object>[])field("rows")).Length);
        }

        [Fact]
        public void NavigatesToAFolderByItsPath()
        {
            string folderId = Guid.NewGuid().ToString();
            FolderService.Instance.EnsureFolder(folderId, "Sales", null);
            // The redirect goes to "~/Path/" followed by the folder's FullPath, as FolderService
            // returns it for this session.
            Assert.Equal("~/Path/" + FolderService.Instance.GetByID(session, folderId).FullPath, ((RedirectResult)Page().NavigateToFolder(folderId)).Url);
        }

        [Fact]
        public void IntersectionTemplateDialogOfAReportView()
        {
            StoredReport report = Tests.Report.ReportViewServiceTests.StoreOrdersReport(Guid.NewGuid().ToString());
            // Builds a grid view of the report with offset 0. Its ContextId is the key the dialog
            // action reads.
            ReportViewContext view = new ReportViewServiceClient().BuildReportViewInfo(session, report.ReportId, null, null, null, null, 0, ReportTextOutputType.Grid);
            // Passing true asks for the intersection template, as the window title checked below
            // shows.
            EditTableTemplateDialogModel dialog = (EditTableTemplateDialogModel)((PartialViewResult)Page().ShowEditTemplateDialog(view.ContextId, true, "ok", "cancel")).Model;
            Assert.Equal("Edit Summary Intersection Template", dialog.WindowTitle);
            Assert.NotNull(dialog.TableTemplate);
            // The dialog's image loader computes no data for this view.
            Assert.Empty(((IMergeCalculatedDataLoader)dialog.ImagesDataLoader).LoadCalculateData());
        }

        [Fact]
        public void MatrixPartShowsTheCachedMatrixOfAReportView()
        {
            StoredReport report = Tests.Report.ReportViewServiceTests.StoreOrdersReport(Guid.NewGuid().ToString());
            ReportViewServiceClient service = new ReportViewServiceClient();
            ReportViewContext view = service.BuildReportViewInfo(session, report.ReportId, null, null, null, null, 0, ReportTextOutputType.Grid);
            // The matrix is computed and set on the view before the view is cached, because
            // RenderMatrixPartView reads it from ControlDataCache under the context id.
            view.MatrixOutput = service.ComputeReportViewInfoMatrix(session, view.ContextId);
            PageController controller = Page();
            ControlDataCache.Store(view.ContextId, new ControlDataModel { Model = new MatrixOutputHost { ReportContextInfo = new ReportContextInfo(view), MatrixPart = new MatrixPart() }, FolderId = "Reports" });

            // The model is read through dynamic because its type is not named here.
            dynamic shown = ((ViewResult)controller.RenderMatrixPartView("m1", "h1", view.ContextId, report.ReportId, "Reports")).Model;
            Assert.Equal(view.ContextId, (string)shown.reportContextId);
            // One intersection cell, row West by column Nuts, must carry the computed value 7.
            Assert.Contains(((TorveNor.Design.Report.Matrix.Output)shown.output).IntersectionData, c => c.Row.Name == "West" && c.Column.Name == "Nuts" && c.ComputedValue == 7m);
            controller.ClearServerMatrixData(view.ContextId, "m1");
            // After ClearServerMatrixData removes the cached matrix, the same render returns a
            // ContentResult instead of a view.
            Assert.IsType<ContentResult>(controller.RenderMatrixPartView("m1", "h1", view.ContextId, report.ReportId, "Reports"));
        }
    }
}
