/*
 * Stores pages of components in a fresh folder and asks the running portal to render each one as
 * HTML. StorePage wraps the given components in a vertical stack, serializes the page model and
 * stores it as a page registration. The test first stores one mixed page named "Overview" and
 * checks its markup. It then stores one page per type parsed from typesRenderedAlone and fetches
 * each by name. Failures are gathered into a list rather than asserted one at a time, so a single
 * run reports every type that missed its page marker or fell back to the unknown-item markup,
 * together with any error text.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TorveNor.Data.ORMapper;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.Folder;
using Welnotec.Components;
using Welnotec.Components.Page;
using Welnotec.Designers.Forms.Containers;
using Xunit;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;

namespace Tests.Portal
{
    public partial class RunningPortalTests
    {
        /// <summary>The component types rendered each alone on a page, by namespace.</summary>
        static readonly string[] typesRenderedAlone =
        {
            "Welnotec.Components: ApprovalChainEditor CurrentLogoSilverImage SilverAutoCompleteBox SilverCheckBox",
            "Welnotec.Components: SilverCloseFormButton SilverCompactTag SilverCSVEditor SilverCurrentUser",
            "Welnotec.Components: SilverDateTimePicker SilverDynamicDataGrid SilverDynamicDataGridRemoveButton",
            "Welnotec.Components: SilverEventButton SilverFileUpload SilverHyperlinkButton SilverHyperLinkPreviousButton",
            "Welnotec.Components: SilverImageButton SilverImagePreviousButton SilverList SilverMaskedTextBox",
            "Welnotec.Components: SilverNumberBox SilverPasswordBox SilverProgress SilverRichLabel SilverRichTextDisplay",
            "Welnotec.Components: SilverSortableCheckBoxList SilverStartFlowHyperLinkButton SilverTextArea SilverTileLabel",
            "Welnotec.Components: SilverTimePicker SilverToggleButton SilverWizardNextButton SilverWizardPropertyGrid",
            "Welnotec.Components.Navigation: NavigationTreeFormControl",
            "Welnotec.Components.OpenURLComponents: SilverHyperLinkButtonOpenURL",
            "Welnotec.Components.Page: AccountInfoSilverPart ActionsBar AddCommentPart ContactInfoSilverPart FolderActions",
            "Welnotec.Components.Page: FolderHeaderDataPart FolderTreePart GoogleSearch ImagePart IncrementalSearchPart",
            "Welnotec.Components.Page: NavigateToFolder PageViewerPart RichTextPart RunReportSettingsFlow",
            "Welnotec.Components.Page: SystemInformationPart UserTimeZonePart",
            "Welnotec.Components.Page.ActionButtons: RunFlowButton RunReportButton",
            "Welnotec.Components.Page.Activity: FolderTimelineGaugePart",
            "Welnotec.Components.Page.ApplicationStore: AppStorePart",
            "Welnotec.Components.Page.Charts: AreasChartPart BubblesChartPart ChartLegendPart ColumnsChartPart",
            "Welnotec.Components.Page.Charts: CountersChartPart GaugesChartPart MixedBarsChartPart RingChartPart",
            "Welnotec.Components.Page.Charts: StackedBarsChartPart",
            "Welnotec.Components.Page.FolderData: DynamicImage FolderDataRichTextBoxPart FolderDataSilverPart",
            "Welnotec.Components.Page.FolderData: FolderDataTextBoxPart",
            "Welnotec.Components.Page.Logging: ClientLogViewerPart",
            "Welnotec.Components.Page.Notifications: NotificationsPart",
            "Welnotec.Components.Page.Printing: PrintDataTextBlock",
            "Welnotec.Components.Page.ReportViewer: BlurbReportViewer FolderViewer TextOutputReportViewer",
            "Welnotec.Components.Page.ServiceCatalog: MultipleCategoryServiceCatalog",
            "Welnotec.Components.Page.Tagging: TagBrowser",
            "Welnotec.Components.Page.Tiles: TileHtmlSilverPart TileSimpleHtmlSilverPart",
            "Welnotec.Designers.Flows.Executioner: FlowRunSilverPart",
            "Welnotec.Designers.Forms.Containers: PageTemplateContent SilverContainerBase SilverPartContainer",
            "Welnotec.Designers.Forms.Containers: SilverSplitPanelHorizontal SilverTabContainer"
        };

        /// <summary>
        /// Each component becomes one child of the stack, in argument order; with no components the
        /// stack is simply empty. The name is the key that defaultPageName selects in the requests
        /// below. The returned registration id is not used by the callers here.
        /// </summary>
        static string StorePage(string folderId, string name, params object[] components)
        {
            SilverVerticalStack stack = new SilverVerticalStack();
            foreach (object component in components)
                stack.Children.Add(new SilverStackChildInfo(component));
            // Every call takes a new GUID, so storing a name twice gives two registrations in the
            // folder, and a request that selects by name alone would then depend on the portal's
            // lookup to choose between them.
            ElementRegistration page = new ElementRegistration { ComponentRegistrationId = Guid.NewGuid().ToString(), EntityName = name, ElementType = ElementType.Page, EntityFolderID = folderId };
            // The page model is serialized with ObjectGraphSerializer, which is the form that is
            // stored and read back when the page is served.
            page.SetData(ObjectGraphSerializer.Serialize(new SilverlightPageViewModel { Root = stack }));
            new ORM<ElementRegistration>().Store(page);
            return page.ComponentRegistrationId;
        }

        /// <summary>
        /// A stored page of components rendered by PageController in the running portal, each component through the view of its
        /// MVCViewName; then every type of <see cref="typesRenderedAlone"/> alone on a page: each compiles and none falls to UnknownItemView.
        /// </summary>
        [Fact]
        public void PortalRendersEachComponentThroughItsOwnView()
        {
            // A new folder id for each run keeps pages stored by earlier runs out of this folder's
            // lookups.
            string folderId = Guid.NewGuid().ToString();
            FolderService.Instance.EnsureFolder(folderId, "Views", null);
            // The tab container has one page, and the child index 0 below places the checkbox on
            // that first tab.
            SilverTabContainer tabs = new SilverTabContainer { Pages = new[] { new TabPageInformation { Header = "First tab" } } };
            // StaticInput with DefaultValue true is what the checked="checked" assertion further
            // down expects to see.
            tabs.Children.Add(new SilverTabChildInfo(new SilverCheckBox { Text = "I agree", StaticInput = true, DefaultValue = true }, 0));
            // This is the "Overview" page: four top-level components, each checked by one or two
            // of the assertions after login.
            StorePage(folderId, "Overview", tabs, new SilverTextArea { StaticInput = true, DefaultValue = "Some notes" },
                new RichTextPart { Title = "News", RichText = "All is well" }, new SilverCurrentUser());
            // Holds the type names in the order their pages are stored, so each page can be
            // requested by name later.
            List<string> types = new List<string>();
            // Each entry has the form "namespace: names". Splitting on ':' gives the namespace at
            // [0] and the names at [1], and RemoveEmptyEntries drops the space after the colon.
            // For example, "Welnotec.Components.Page.Tagging: TagBrowser" yields the full name
            // Welnotec.Components.Page.Tagging.TagBrowser.
            foreach (string line in typesRenderedAlone)
                foreach (string name in line.Split(':')[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    types.Add(name);
                    // Types are resolved from the assembly that holds SilverLabel. With
                    // throwOnError true, a name that does not resolve throws here and fails the
                    // test before any request is made. CreateInstance needs a public parameterless
                    // constructor and leaves every property at its default.
                    StorePage(folderId, name, Activator.CreateInstance(typeof(SilverLabel).Assembly.GetType(line.Split(':')[0] + "." + name, true)));
                }

            // LoggedIn supplies the portal's port and the login cookies, so every request runs in
            // the logged-in session.
            LoggedIn((port, cookies) =>
            {
                // defaultPageName selects the stored page by name within folderId.
                string shown = Body(Get(port, "/HtmlPage/Page/Index?isSLPage=false&defaultPageName=Overview&folderId=" + folderId, cookies));
                Assert.Contains("<h4 class=\"tab-header\">First tab</h4>", shown);
                Assert.Contains("checked=\"checked\" />I agree</label>", shown);
                Assert.Contains(">Some notes</textarea>", shown);
                Assert.Contains("<h3 class=\"part-title\">News</h3>", shown);
                Assert.Contains("<div class=\"rich-text\">All is well</div>", shown);
                // The current-user component shows the logged-in account's email address inside a
                // span.
                Assert.Contains(">admin@localhost</span>", shown);

                // Each entry reads "Type: message"; the message part comes from the page's
                // error-message element.
                List<string> failed = new List<string>();
                foreach (string type in types)
                {
                    // Requests are made one after another, and one failing type does not stop the
                    // remaining types from being checked.
                    string body = Body(Get(port, "/HtmlPage/Page/Index?isSLPage=false&folderId=" + folderId + "&defaultPageName=" + type, cookies));
                    // A type fails when its page-name marker is missing, meaning the page was not
                    // served, or when any element on the page fell back to the unknown-item
                    // markup. If the page has no error-message element, the regex does not match,
                    // Groups[1].Value is an empty string, and the entry ends after the colon.
                    if (!body.Contains("data-page-name=\"" + type + "\"") || body.Contains("unknown-item"))
                        failed.Add(type + ": " + Regex.Match(body, "error-message\">([^<]*)").Groups[1].Value);
                }
                // On failure, Assert.Empty prints the whole list of failed types at once.
                Assert.Empty(failed);
            });
        }
    }
}
