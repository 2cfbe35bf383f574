/*
 * Builds one page holding one instance of every type in types and stores it as the only page of a
 * fresh folder. It then fetches that page from the running portal and checks that each component
 * was rendered by its own view under its own id. A few components are given content before storing
 * so their markup can also be checked by text. The page is serialized and read back once before
 * storing, so the in-memory copy used for the id checks carries the same ComponentIds the portal
 * reads. The "Server" collection makes xUnit run this test serially with the other tests in that
 * collection.
 */
using System;
using System.Linq;
using System.Net;
using Decisions.Silverlight.UI.Controls;
using Decisions.Silverlight.UI.Forms;
using TorveNor.Data.ORMapper;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.Folder;
using Welnotec.Components;
using Welnotec.Components.CMS;
using Welnotec.Components.Form;
using Welnotec.Components.OpenURLComponents;
using Welnotec.Components.Page;
using Welnotec.Components.Page.ActionButtons;
using Welnotec.Components.Page.Activity;
using Welnotec.Components.Page.Charts;
using Welnotec.Components.Page.DesignerFolder;
using Welnotec.Components.Page.FolderData;
using Welnotec.Components.Page.ImageFolder;
using Welnotec.Components.Page.KnowledgeBase;
using Welnotec.Components.Page.Logging;
using Welnotec.Components.Page.Printing;
using Welnotec.Components.Page.ReportViewer;
using Welnotec.Components.Page.Resources;
using Welnotec.Components.Page.ServiceCatalog;
using Welnotec.Components.Page.Tagging;
using Welnotec.Components.Page.Tiles;
using Welnotec.Designers.Common;
using Welnotec.Designers.Forms.Containers;
using Xunit;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;

namespace Tests.Portal
{
    public partial class RunningPortalTests
    {
        /// <summary>Components of a stored page, each rendered by PageController through its own view (Areas/HtmlPage/Views/Page/&lt;MVCViewName&gt;.cshtml) in the running portal.</summary>
        [Collection("Server")]
        public class ComponentViewsOnOnePage
        {
            /// <summary>
            /// Every entry must derive from SilverFormComponentBase, because of the cast in the
            /// loop, and must have a parameterless constructor, which may be non-public.
            /// SilverFlowRunContainer is looked up by name in the assembly of SilverCanvas;
            /// Assembly.GetType without throwOnError returns null for a missing name, and
            /// Activator.CreateInstance then throws on that null type.
            /// </summary>
            static readonly Type[] types =
            {
                typeof(SilverPart), typeof(CMSContentEditorSilverPart), typeof(ChatViewerFormComponent), typeof(SilverButtonOpenURL), typeof(SilverImageButtonOpenURL),
                typeof(NavigateButton), typeof(RunFolderActionButton), typeof(ServiceCatalogButton), typeof(FolderActivityViewPart), typeof(FolderTimelineSilverPart),
                typeof(AddDocumentPart), typeof(AssignmentsSilverPart), typeof(BarsChartPart), typeof(BulletsChartPart), typeof(ChartPart), typeof(CounterChartPart),
                typeof(DotsChartPart), typeof(LinesChartPart), typeof(PieChartPart), typeof(SimpleBarsChartPart), typeof(WinLooseBarsChartPart), typeof(DesignerFolderViewer),
                typeof(FolderActionsBarPart), typeof(FolderDataDateTimePart), typeof(FolderDataSaveButtonPart), typeof(FolderDataTextBlock), typeof(OpenChatPart),
                typeof(FoldersBar), typeof(GoogleMapSearch), typeof(ImageFolderViewer), typeof(ImageViewerSilverPart), typeof(KnowledgeBasePart), typeof(LogViewerPart),
                typeof(NavigateToParentFolder), typeof(OpenURL), typeof(PageBreakControl), typeof(PropertyGridEditorSilverPart), typeof(EntityScrollerPart),
                typeof(ReportViewActionBar), typeof(ResourcesViewer), typeof(RunFlow), typeof(ScratchPadPart), typeof(ServiceCatalogPart), typeof(CompactTagsPart),
                typeof(AbstractMetroTileSilverPart), typeof(TileLabelSilverPart), typeof(TileSimpleTextSilverPart), typeof(SilverAdvancedMaskedTextBox),
                typeof(SilverCaptureImagePanel), typeof(SilverCheckBoxList), typeof(SilverCombo), typeof(SilverContactEditor), typeof(SilverCurrentTime), typeof(SilverDatePicker),
                typeof(SilverDropDownButton), typeof(SilverDynamicDataGridAddButton), typeof(SilverEntityViewer), typeof(SilverEventHyperlink), typeof(SilverFormSteps),
                typeof(SilverHyperlinkCloseButton), typeof(Welnotec.Components.SilverImage), typeof(SilverImageCloseButton), typeof(SilverLinkList), typeof(SilverLoopBackButton),
                typeof(SilverMultiFileUpload), typeof(SilverNumberSpinner), typeof(SilverPreviousButton), typeof(SilverPropertyGrid), typeof(SilverRichTextBox), typeof(SilverSlider),
                typeof(SilverStartFlowButton), typeof(SilverStartFlowImageButton), typeof(SilverTextBlock), typeof(SilverTimeline), typeof(SilverTimerExit), typeof(SilverVideo),
                typeof(SilverWizardPreviousButton), typeof(ViewFlowButtonPart), typeof(SilverCanvas).Assembly.GetType("Welnotec.Designers.Flows.Executioner.SilverFlowRunContainer"), typeof(SilverCanvas), typeof(SilverCurvePanel), typeof(SilverScrollBox),
                typeof(SilverSplitPanelVertical), typeof(SilverWizardPanel), typeof(SilverGrid), typeof(SilverFileDownload), typeof(SilverMultiFileDownload)
            };

            [Fact]
            public void PortalRendersEachComponentThroughItsView()
            {
                // A fresh folder id, so the request below finds only the page stored in this run.
                string folderId = Guid.NewGuid().ToString();
                FolderService.Instance.EnsureFolder(folderId, "Team", null);
                SilverVerticalStack stack = new SilverVerticalStack();
                foreach (Type type in types)
                {
                    // Passing nonPublic true lets Activator use a non-public parameterless
                    // constructor as well as a public one.
                    SilverFormComponentBase component = (SilverFormComponentBase)Activator.CreateInstance(type, true);
                    // The `is` checks also match subclasses of these types, so any subclass in the
                    // list receives the same content.
                    if (component is SilverTextBlock) ((SilverTextBlock)component).Text = "Shipping notes";
                    if (component is SilverCombo) ((SilverCombo)component).Items = new[] { "Red", "Green" };
                    // CurrentStep must be one of Steps; the assertion later expects the "Shipped"
                    // item marked current.
                    if (component is SilverTimeline) { ((SilverTimeline)component).Steps = new[] { "Ordered", "Shipped" }; ((SilverTimeline)component).CurrentStep = "Shipped"; }
                    if (component is BarsChartPart) ((BarsChartPart)component).Title = "Sales by month";
                    // Only the exact SilverCanvas type gets the label child, placed at 0, 0; its
                    // text is checked in the rendered HTML further down.
                    if (type == typeof(SilverCanvas)) ((SilverCanvas)component).Children.Add(new SilverCanvasChildInfo(new SilverLabel { Text = "On the canvas" }, 0, 0));
                    stack.Children.Add(new SilverStackChildInfo(component));
                }
                // stored and read as the portal reads it, each component with its id
                SilverlightPageViewModel page = ObjectGraphSerializer.Deserialize(ObjectGraphSerializer.Serialize(new SilverlightPageViewModel { Root = stack }), new SilverlightPageViewModel());
                // The request below names only the folder, and this is the only page stored in it.
                ElementRegistration registration = new ElementRegistration { ComponentRegistrationId = Guid.NewGuid().ToString(), EntityName = "Overview", ElementType = ElementType.Page, EntityFolderID = folderId };
                registration.SetData(ObjectGraphSerializer.Serialize(page));
                new ORM<ElementRegistration>().Store(registration);

                LoggedIn((port, cookies) =>
                {
                    // Unlike the other portal test, no defaultPageName is sent, only
                    // isSLPage=false and the folder.
                    HttpWebResponse response = Get(port, "/HtmlPage/Page/Index?isSLPage=false&folderId=" + folderId, cookies);
                    // The status is checked before the body is read, so a server error fails here
                    // rather than on a missing-text assertion.
                    Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                    string shown = Body(response);

                    // No component on the page may fall back to the unknown-item rendering.
                    Assert.DoesNotContain("unknown-item", shown);
                    // Only the direct children of the root stack are checked for an id attribute;
                    // the label nested inside the canvas is checked by its text instead.
                    Assert.All(((IFormContainer)page.Root).Children.Cast<SilverFormComponentBase>(), c => Assert.Contains("id=\"" + c.ComponentId + "\"", shown));
                    Assert.Contains(">Shipping notes</span>", shown);
                    // The option for the second item proves every combo item is rendered, not just
                    // the first.
                    Assert.Contains("<option value=\"Green\">Green</option>", shown);
                    Assert.Contains("<li class=\"current\">Shipped</li>", shown);
                    Assert.Contains("<h3 class=\"part-title\">Sales by month</h3>", shown);
                    Assert.Contains(">On the canvas</span>", shown);
                });
            }
        }
    }
}
