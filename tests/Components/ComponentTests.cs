/*
 * Saves form definitions with WriteSurface and reads them back with ReadSurface, then checks that
 * container types, child positions and component settings come through. It also drives single
 * components through ConsumeData, ProduceData, runtime validation and print export, and checks
 * what each one hands on. The tests near the end store file references through the ORM and follow
 * the URLs a download component produces into ActionController. Those tests need the server set up
 * by ActionControllerTests, and they call its Controller() before using a component so that the
 * component runs inside a request. NameBox gives several tests a text box that is required only on
 * the Submit outcome.
 */
using System.Collections.Generic;
using System.Linq;
using Decisions.Silverlight.UI.Forms;
using TorveNor.ComponentData;
using TorveNor.Design.Page;
using TorveNor.Design.Page.Layouts;
using TorveNor.ServiceLayer.Services.Image;
using Welnotec.Components;
using Welnotec.Components.Page;
using Welnotec.Designers.Forms.Containers;
using Xunit;

namespace Tests.Components
{
    public class ComponentTests
    {
        /// <summary>
        /// Each call builds a new box bound to CustomerName. It is required only when the form
        /// leaves by Submit, so any other outcome name counts as optional.
        /// </summary>
        static SilverTextBox NameBox()
        {
            return new SilverTextBox { DataName = "CustomerName", RequiredOnOutputs = new[] { "Submit" } };
        }

        [Fact]
        public void FormDefinitionIsSavedAndReadBack()
        {
            // The text box sits in a vertical stack, which sits on a canvas at left 10 and top 20.
            // The round trip must therefore keep three levels: the root container type, the canvas
            // offsets and the leaf component's settings.
            var stack = new SilverVerticalStack();
            stack.Children.Add(new SilverStackChildInfo(NameBox()));
            var canvas = new SilverCanvas();
            canvas.Children.Add(new SilverCanvasChildInfo(stack, 10, 20));
            var surface = new FormSurface { FormTitle = "Order", RootContainer = canvas };

            // Every assert below reads only from back, the surface rebuilt from the saved form, so
            // they check what the save carries and not the instances built above.
            FormSurface back = surface.WriteSurface().ReadSurface();

            Assert.Equal("Order", back.FormTitle);
            var root = Assert.IsType<SilverCanvas>(back.RootContainer);
            SilverCanvasChildInfo placed = Assert.Single(root.Children);
            Assert.Equal(10, placed.Left);
            Assert.Equal(20, placed.Top);
            // The stack is reached through IFormContainer, so the assert holds for any container
            // type the reader rebuilds for that child.
            var box = Assert.IsType<SilverTextBox>(Assert.Single(((IFormContainer)placed.Child).Children));
            Assert.Equal("CustomerName", box.DataName);
            Assert.Equal(new[] { "Submit" }, box.RequiredOnOutputs);
        }

        [Fact]
        public void SplitPanelKeepsItsPanesWhenSaved()
        {
            var split = new SilverSplitPanelVertical();
            // The pane index 2 is kept on the child info and not on the component, so the test
            // checks that the index survives on its own, next to the child it places.
            split.Children.Add(new SilverSplitPanelChildInfo(2, NameBox()));
            var surface = new FormSurface { FormTitle = "Order", RootContainer = split };

            var back = Assert.IsType<SilverSplitPanelVertical>(surface.WriteSurface().ReadSurface().RootContainer);

            SilverSplitPanelChildInfo pane = Assert.Single(back.Children);
            Assert.Equal(2, pane.PanelIndex);
            Assert.Equal("CustomerName", Assert.IsType<SilverTextBox>(pane.Child).DataName);
        }

        [Fact]
        public void ComponentConsumesFlowDataAndProducesItsOutcomeData()
        {
            SilverTextBox box = NameBox();
            box.ConsumeData(new Dictionary<string, object> { { "CustomerName", "Ann Lee" } });

            // What is produced follows RequiredOnOutputs. Submit gives back the consumed value
            // under CustomerName, while Cancel, which is not listed, gives an empty dictionary.
            // OutcomeScenarios describes the same single output item.
            Assert.Equal("Ann Lee", box.ProduceData("Submit")["CustomerName"]);
            Assert.Empty(box.ProduceData("Cancel"));
            Assert.Equal("CustomerName", box.OutcomeScenarios.Single().OutputData.Single().Name);
        }

        [Fact]
        public void RuntimeValidationReportsAnEmptyRequiredField()
        {
            SilverTextBox box = NameBox();
            // An empty dictionary leaves the required field without a value, so the box reports
            // exactly one issue whose Reason must match the text word for word.
            box.ConsumeData(new Dictionary<string, object>());

            Assert.Equal("'CustomerName' must be specified", Assert.Single(box.GetRuntimeValidationIssues()).Reason);
        }

        [Fact]
        public void MaskedEmailBoxLeavesAnOptionalEmptyFieldAndFlagsAWrongAddress()
        {
            var box = new SilverAdvancedMaskedTextBox { DataName = "Email", TextType = TextType.EmailAddress };
            // This box has no RequiredOnOutputs, so an empty value is not an issue.
            box.ConsumeData(new Dictionary<string, object>());
            Assert.Empty(box.GetRuntimeValidationIssues());

            // The second entry of this list is not an address, and that alone gives one issue
            // naming the TextType.
            box.ConsumeData(new Dictionary<string, object> { { "Email", "ann@example.com, bob" } });
            Assert.Equal("Please enter valid EmailAddress", Assert.Single(box.GetRuntimeValidationIssues()).Reason);
        }

        [Fact]
        public void NumberBoxWithoutARangeAcceptsAndHandsOnItsNumber()
        {
            var box = new SilverNumberBox { DataName = "Qty", RequiredOnOutputs = new[] { "Done" }, ValueObject = 5.0 }; // as ConsumeData stores it

            // The box has no range set, so nothing limits the value and validation reports no
            // issue.
            Assert.Empty(box.GetRuntimeValidationIssues());
            // The value is held as the double 5.0 but produced as the decimal 5m. Assert.Equal
            // compares the boxed values, so a double here would not equal 5m and the assert would
            // fail.
            Assert.Equal(5m, box.ProduceData("Done")["Qty"]);
        }

        [Fact]
        public void PasswordBoxWithoutAMaximumAcceptsAPassword()
        {
            // No maximum length is set, so any password length passes.
            var box = new SilverPasswordBox { DataName = "Secret" };
            box.ConsumeData(new Dictionary<string, object> { { "Secret", "s3cret" } });

            Assert.Empty(box.GetRuntimeValidationIssues());
        }

        [Fact]
        public void PagePartExportsItsPrintElement()
        {
            // The requested width 120.7 is kept as it is on ExportImage.Width, while PixelWidth
            // gets 120. The whole-pixel value drops the fraction instead of rounding up to 121.
            var image = new ImagePart { Image = new ImageInfo { ImageType = ImageInfoType.Stored, ImageId = "img-1" }, RequestedWidth = 120.7, RequestedHeight = 80 };
            var stack = new SilverVerticalStack();
            stack.Children.Add(new SilverStackChildInfo(image));

            // Exporting the stack gives a vertical stack layout with one child for each part; the
            // context's FolderId goes to the parts being exported.
            var layout = Assert.IsType<ExportLayoutStackVertical>(stack.Export(new PrintExportContext { FolderId = "f-1" }));

            var export = Assert.IsType<ExportImage>(Assert.Single(layout.Children));
            Assert.Equal("img-1", export.Image.ImageId);
            Assert.Equal(120, export.PixelWidth);
            Assert.Equal(120.7, export.Width.Value);
            Assert.Equal(ExportDimensionType.Pixels, export.Height.Type);
        }

        [Fact]
        public void CsvEditorKeepsItsColumnValidatorsThroughSaveAndRead()
        {
            // Column 2 is expected to hold integers; the validator type is nested in
            // CSVModifier.HelperClass.
            var validator = new CSVModifier.HelperClass.ColumnValidator { Column = 2, TypeExpected = CSVModifier.HelperClass.ValidationType.Integer };
            var stack = new SilverVerticalStack();
            stack.Children.Add(new SilverStackChildInfo(new SilverCSVEditor { ColValidators = new List<CSVModifier.HelperClass.ColumnValidator> { validator } }));

            // Only the root stack is set, and no title is given, before the round trip.
            FormSurface back = new FormSurface { RootContainer = stack }.WriteSurface().ReadSurface();

            var editor = Assert.IsType<SilverCSVEditor>(Assert.Single(((IFormContainer)back.RootContainer).Children));
            CSVModifier.HelperClass.ColumnValidator read = Assert.Single(editor.ColValidators);
            Assert.Equal(2, read.Column);
            Assert.Equal(CSVModifier.HelperClass.ValidationType.Integer, read.TypeExpected);
        }

        [Fact]
        public void WizardPropertyGridKeepsItsButtonNamesThroughSaveAndRead()
        {
            var stack = new SilverVerticalStack();
            stack.Children.Add(new SilverStackChildInfo(new SilverWizardPropertyGrid { WizardNextButtonName = "Onward", WizardPreviousButtonName = "Back" }));

            FormSurface back = new FormSurface { RootContainer = stack }.WriteSurface().ReadSurface();

            var grid = Assert.IsType<SilverWizardPropertyGrid>(Assert.Single(((IFormContainer)back.RootContainer).Children));
            // Both custom button names must come back unchanged, so neither may be replaced by a
            // default when the form is read.
            Assert.Equal("Onward", grid.WizardNextButtonName);
            Assert.Equal("Back", grid.WizardPreviousButtonName);
        }

        [Fact]
        public void NavigationTreeOffersItsPickersWhenTheirOptionsAreOn()
        {
            // StaticInput and SpecifyRootFolder each switch on a property entry in the grid. Off,
            // the DefaultValue and RootFolderId entries are not expected to be listed.
            var tree = new Welnotec.Components.Navigation.NavigationTreeFormControl { StaticInput = true, SpecifyRootFolder = true };
            var grid = new TorveNor.Design.Properties.ReflectionContextProvider(tree);

            // GetChildrenNodes takes a path of category names, so each assert looks up one
            // category.
            Assert.Contains(grid.GetChildrenNodes(new[] { "Navigation Data" }), n => n.Name == "DefaultValue");
            Assert.Contains(grid.GetChildrenNodes(new[] { "Navigation Tree" }), n => n.Name == "RootFolderId");
        }

        [Fact]
        public void ReportViewerPrintsTheChartItShows()
        {
            var viewer = new Welnotec.Components.Page.ReportViewer.ReportViewerPart { DefaultReportID = "r-1" };
            // The viewer finds its runtime data under its own ComponentId as a string. Its
            // SelectedView value has three parts separated by bars.
            var context = new PrintExportContext { FolderId = "f-1", RuntimeData = new Dictionary<string, TorveNor.ServiceLayer.Services.ContextData.DataPair[]> {
                { viewer.ComponentId.ToString(), new[] { new TorveNor.ServiceLayer.Services.ContextData.DataPair("SelectedView", "Sales|CHART|c-1") } } } };

            // With SelectedView Sales|CHART|c-1, the export is a chart whose key is c-1, the part
            // after the second bar. Its report id comes from DefaultReportID.
            var chart = Assert.IsType<ExportChart>(viewer.Export(context));
            Assert.Equal("c-1", chart.ChartKey);
            Assert.Equal("r-1", chart.ReportId);
        }

        [Fact]
        public void ApprovalChainEditorProducesOnlyLevelsWithApprovers()
        {
            var editor = new ApprovalChainEditor { DataName = "Chain", RequiredOnOutputs = new[] { "Done" } };
            var approver = new TorveNor.ServiceLayer.Services.Approvals.ApproverInfo { Name = "ann" };
            // Two levels are consumed, and only the first has an approver.
            editor.ConsumeData(new Dictionary<string, object> { { "Chain", new TorveNor.ServiceLayer.Services.Approvals.ApprovalChain { Levels = new[] {
                new TorveNor.ServiceLayer.Services.Approvals.ApprovalData { Approvers = new[] { approver } }, new TorveNor.ServiceLayer.Services.Approvals.ApprovalData() } } } });

            var chain = (TorveNor.ServiceLayer.Services.Approvals.ApprovalChain)editor.ProduceData("Done")["Chain"];
            // The level without approvers is left out of the produced chain. The kept level holds
            // the very same approver instance (Assert.Same), not a copy that only compares equal.
            Assert.Same(approver, Assert.Single(Assert.Single(chain.Levels).Approvers));
        }

        [Fact]
        public void DynamicDataGridLinksACellThroughItsUrlTemplate()
        {
            // The input tag named RowLink in the URL template is replaced by the cell value 42,
            // and the same value becomes the link text. The anchor opens in a new tab.
            string link = new SilverDynamicDataGrid().UpdateLinkColumn("42", "http://localhost/order?id=<input name=\"RowLink\">");

            Assert.Equal("<a href='http://localhost/order?id=42' class='DatagridShowRowLink' target='_blank'>42</a>", link);
        }
            /// <summary>The file the portal serves at a download component's URL (an address of the portal's ActionController).</summary>
        static byte[] FollowDownloadUrl(string url)
        {
            // ParseQueryString is given the URL from the question mark on and skips that leading
            // question mark. A URL with no question mark makes IndexOf return -1, and Substring
            // then throws before the StartsWith check runs.
            System.Collections.Specialized.NameValueCollection query = System.Web.HttpUtility.ParseQueryString(url.Substring(url.IndexOf('?')));
            Assert.StartsWith("/Action/ProcessDownloadFileAction?", url);
            // The file comes from a new controller's ProcessDownloadFileAction, so the bytes
            // compared are the ones the portal serves, not the stored array.
            return Tests.Portal.ActionControllerTests.Controller().ProcessDownloadFileAction(query["actionUniqueId"], query["entityId"]).FileContents;
        }

        static TorveNor.ServiceLayer.Services.FileReference.FileReference StoreFile(string name, byte[] contents)
        {
            // A new GUID id keeps stored files apart from one test run to the next. Size comes
            // from the array, and IsComplete marks the file as fully written.
            var file = new TorveNor.ServiceLayer.Services.FileReference.FileReference { Id = System.Guid.NewGuid().ToString(), FileName = name, Size = contents.Length, Contents = contents, IsComplete = true };
            new TorveNor.Data.ORMapper.ORM<TorveNor.ServiceLayer.Services.FileReference.FileReference>().Store(file);
            return file;
        }

        [Fact]
        public void FileDownloadOffersAReferenceAtTheUrlThePortalServes()
        {
            var file = StoreFile("terms.pdf", new byte[] { 1, 2, 3 });
            Tests.Portal.ActionControllerTests.Controller(); // the request the component runs in
            var download = new SilverFileDownload { DataName = "Terms", FileOutputType = OutputType.FileReference, FileReferenceOutputType = FileReferenceOutputType.Url };
            // ConsumeDataReturnValue holds what the component offers. For a file reference offered
            // as a URL, its FileType is DownloadFile_URL and following its FileUrl must give back
            // the stored bytes.
            download.ConsumeData(new Dictionary<string, object> { { "Terms", file } });
            var info = (DownloadFileInfo)download.ConsumeDataReturnValue;
            Assert.Equal("DownloadFile_URL", info.FileType);
            Assert.Equal(new byte[] { 1, 2, 3 }, FollowDownloadUrl(info.FileUrl));
        }

        [Fact]
        public void MultiFileDownloadOffersEachReferenceAtItsUrl()
        {
            var files = new[] { StoreFile("a.txt", new byte[] { 1 }), StoreFile("b.txt", new byte[] { 2 }) };
            Tests.Portal.ActionControllerTests.Controller();
            var download = new SilverMultiFileDownload { DataName = "Files", FileOutputType = OutputType.FileReference, FileReferenceOutputType = FileReferenceOutputType.Url };
            download.ConsumeData(new Dictionary<string, object> { { "Files", files } });
            var infos = (DownloadFileInfo[])download.ConsumeDataReturnValue;
            Assert.Equal(new[] { "a.txt", "b.txt" }, infos.Select(i => i.FileName));
            // Only the second file's URL is followed. It must lead to that file's own single byte,
            // 2, which shows each reference gets an address of its own.
            Assert.Equal(new byte[] { 2 }, FollowDownloadUrl(infos[1].FileUrl));
        }

        [Fact]
        public void MultiFileUploadStoresEachFileWhole()
        {
            Tests.Portal.ActionControllerTests.Controller(); // the request the component runs in
            // The cast to byte keeps the low eight bits, so the 70000 bytes cycle from 0 to 255.
            // Only a file stored in full compares equal when it is fetched back.
            byte[] contents = Enumerable.Range(0, 70000).Select(i => (byte)i).ToArray();
            var upload = new SilverMultiFileUpload { DataName = "Files", MultiOutputType = SilverMultiFileUpload.MultiFileOutputType.FileReference };
            // The file is stored in the session of the request made by the Controller() call
            // above, so that call has to come first.
            upload.ValueObject = ZalvoVia.Mvc.Host.Models.PropertyGrid.FileHolder.StorInSession(new TorveNor.Data.DataTypes.FileData("big.bin", contents));

            // ProduceAsyncData for Done turns the session file into stored references.
            // Assert.Single checks that one file gave one reference, and the ORM fetch reads its
            // contents back.
            var stored = Assert.Single((TorveNor.ServiceLayer.Services.FileReference.FileReference[])upload.ProduceAsyncData("Done")["Files"]);
            Assert.Equal(contents, new TorveNor.Data.ORMapper.ORM<TorveNor.ServiceLayer.Services.FileReference.FileReference>().Fetch(stored.Id).Contents);
        }
    }
}
