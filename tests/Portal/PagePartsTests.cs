/*
 * Drives the portal page controller's folder parts and editors end to end against the hosted
 * services. Each helper call to Page() builds a fresh controller request through
 * ServerFixture.Request, using one logged-in session and one browser session shared by every test.
 * Tests call one or more actions, then check the returned model or data, or read the stored result
 * back through the services and the ORM. New folders, tags and owners get GUID ids or
 * GUID-suffixed names, so rows from other tests and earlier runs do not match the assertions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Mvc;
using TorveNor;
using TorveNor.Data.DataTypes;
using TorveNor.Data.ORMapper;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Form;
using TorveNor.Design.Properties;
using TorveNor.Design.Report;
using TorveNor.Design.Report.Service;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.Approvals;
using TorveNor.ServiceLayer.Services.Chat;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Services.Document;
using TorveNor.ServiceLayer.Services.FileReference;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Services.KnowledgeBase;
using TorveNor.ServiceLayer.Services.Notifications;
using TorveNor.ServiceLayer.Services.Organization;
using TorveNor.ServiceLayer.Services.Tagging;
using TorveNor.ServiceLayer.Utilities;
using Welnotec.Components;
using Welnotec.Designers.Forms.Containers;
using Xunit;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using ZalvoVia.Mvc.Host.Models;
using ZalvoVia.Mvc.Host.Models.Account;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using PortalContexts = ZalvoVia.Mvc.Host.Models.PropertyGrid.DynamicObjectContextProvider;

namespace Tests.Portal
{
    /// <summary>
    /// PageController's folder parts and editors (PageController.FolderParts/.KnowledgeBaseAndDownloads/.ContactDetails/.DataGridRows) as MVC calls them: a request of the
    /// logged-in default administrator, the core's services hosted as the server hosts them. Needs the local PostgreSQL.
    /// </summary>
    [Collection("Server")]
    public class PagePartsTests
    {
        /// <summary>
        /// Static so the login is made once: xUnit builds a new instance per test, and the
        /// constructor only logs in while this is still null.
        /// </summary>
        static SessionUserContext session;

        public PagePartsTests()
        {
            // Runs on every test instance, before the login check below.
            ServerFixture.UsePortalFolder();
            session = session ?? ServerFixture.Login();
        }

        /// <summary>
        /// Shared by every request Page() builds, so anything one request stores in the browser
        /// session can be read by a later request.
        /// </summary>
        static readonly System.Web.SessionState.HttpSessionStateContainer browserSession = ServerFixture.NewSession();

        /// <summary>
        /// A new controller per call, so each action gets its own request and Response. Tests that
        /// read Response afterwards keep the controller they called the action on.
        /// </summary>
        static PageController Page(string query = "")
        {
            return ServerFixture.Request(new PageController(), session, "/HtmlPage/Page", query, browserSession);
        }

        /// <summary>
        /// The GUID id keeps each test's folder apart from others; the parent argument is null.
        /// </summary>
        static string NewFolder(string name)
        {
            string folderId = Guid.NewGuid().ToString();
            FolderService.Instance.EnsureFolder(folderId, name, null);
            return folderId;
        }

        [Fact]
        public void AddedDocumentIsListedAndDownloaded()
        {
            string folderId = NewFolder("Docs");
            // The document argument is the file name and its Base64 contents joined by a comma.
            Page().AddDocument("spec.txt," + Convert.ToBase64String(Encoding.UTF8.GetBytes("v1")), folderId, "", "the spec");

            // The same controller serves both the download and the header check, since the header
            // is read from that request's Response.
            PageController page = Page();
            AddDocumentModel part = (AddDocumentModel)((PartialViewResult)page.AddDocumentPart(new Welnotec.Components.Page.AddDocumentPart(), folderId, "i1")).Model;
            Document document = part.AllExistingDocument.Single();
            Assert.Equal("spec.txt", document.EntityName);
            page.ChatDocumentDownload(document.DocumentID);
            Assert.Equal("attachment; filename=spec.txt", page.Response.Headers["Content-Disposition"]);
        }

        [Fact]
        public void CommentsShowInTheKnowledgeBaseAndItsSearch()
        {
            string folderId = NewFolder("Kb");
            // The first comment has a null title and the QuickComment type. The second, on its own
            // controller, has an empty title and DefaultComment, and its status description must
            // mention Title.
            Page().AddComment(null, folderId, null, "see the manual", "QuickComment");
            PageController titled = Page();
            titled.AddComment(null, folderId, "", "no title", "DefaultComment");
            Assert.Contains("Title", titled.Response.StatusDescription);

            // Single() also shows that the comment with the empty title was not stored.
            KnowledgeBaseResult item = ((KnowledgeBaseResult[])((ViewResult)Page().UpdateKnowledgeBasePart(folderId, "kb1")).Model).Single();
            Assert.Equal("see the manual", item.Description);
            // Searching for the comment's text with the Document type finds nothing.
            Assert.Empty((KnowledgeBaseResult[])((ViewResult)Page().SearchKnowledeBaseItemsByType("manual", "Document", null, null, null, folderId)).Model);
            // Without a part id the action returns a ContentResult instead of a view.
            Assert.IsType<ContentResult>(Page().UpdateKnowledgeBasePart(folderId, null));
        }

        [Fact]
        public void ChatOfAFolderIsOpenedOnceAndShowsItsMessages()
        {
            string folderId = NewFolder("Team");
            // Opening the chat part twice for the same folder must give the same ChatId, so the
            // second call reuses the chat rather than creating one.
            string chatId = ((Welnotec.Components.Page.Chat.ChatPart)((SilverlightComponentModel)((PartialViewResult)Page().OpenChatPartView(folderId, "c1")).Model).Component).ChatId;
            Assert.Equal(chatId, ((Welnotec.Components.Page.Chat.ChatPart)((SilverlightComponentModel)((PartialViewResult)Page().OpenChatPartView(folderId, "c1")).Model).Component).ChatId);
            // The message is stored straight through the ORM, so only the refresh action below is
            // under test.
            new ORM<ChatMessage>().Store(new ChatMessage { ChatMessageId = Guid.NewGuid().ToString(), ChatId = chatId, FromEmailAddress = "a@b", Message = "hi", SentOnDate = DateTime.Now });

            // The only participant is the default account the fixture logs in with.
            Assert.Equal(Settings.GetSettings().DefaultAccountEmailAddress, ((ChatParticipant[])Page().refreshChatParticipantsView("c1", folderId).Model).Single().EmailAddress);
            Assert.Equal("hi", ((ChatMessage[])Page().ChatMessageRefresh("0", chatId, "c1", "a@b").Model).Single().Message);
        }

        [Fact]
        public void IncrementalSearchFindsTheFirstTenEntitiesOfTheTypes()
        {
            // The GUID suffix keeps rows from other runs out of the search.
            string name = "inc" + Guid.NewGuid().ToString("N");
            // Twelve entities share the prefix: the first has the type Other and the other eleven
            // are Documents. Eleven match, yet only ten may come back.
            for (int i = 0; i < 12; i++)
                new ORM<EntityHeaderData>().Store(new EntityHeaderData { Id = Guid.NewGuid().ToString(), EntityName = name + i, TypeName = i == 0 ? "Other" : typeof(Document).FullName, ShortTypeName = "Document" });

            // The type argument lists type names separated by '*'; here the Document type plus
            // "Nothing".
            EntityHeaderData[] found = (EntityHeaderData[])((PartialViewResult)Page().IncrementalSearch(name, false, false, "s1", typeof(Document).FullName + "*Nothing")).Model;
            Assert.Equal(10, found.Length);
            Assert.DoesNotContain(found, e => e.TypeName == "Other");
        }

        [Fact]
        public void TaggedEntitiesAreGroupedByType()
        {
            string tag = "t" + Guid.NewGuid().ToString("N");
            // Two folders and, between them, the id of a document stored next, so three entities
            // carry the tag.
            string[] ids = { NewFolder("F1"), Guid.NewGuid().ToString(), NewFolder("F2") };
            new ORM<Document>().Store(new Document { DocumentID = ids[1], EntityName = "D1", Contents = new byte[0] });
            foreach (string id in ids)
                new ORM<EntityTag>().Store(new EntityTag { Id = Guid.NewGuid().ToString(), EntityId = id, Tag = tag, EntityTypeName = id == ids[1] ? typeof(Document).FullName : typeof(Folder).FullName });

            // The result is groups joined by '$', entries within a group joined by '#', and fields
            // joined by ','. Each entry starts with the short type name, then the entity name, its
            // id and the full type name, as the Document assertion spells out.
            string[] groups = Page().GetTaggedEntities(tag).Split('$');
            // Three tagged entities of two types make two groups.
            Assert.Equal(2, groups.Length);
            Assert.Equal(new[] { "F1", "F2" }, groups.Single(g => g.StartsWith("Folder,")).Split('#').Select(e => e.Split(',')[1]).OrderBy(n => n));
            Assert.Equal("Document,D1," + ids[1] + "," + typeof(Document).FullName, groups.Single(g => g.StartsWith("Document,")));
        }

        [Fact]
        public void FavoriteReportsAreAddedAndRemovedAndFolderReportsSuggested()
        {
            string folderId = NewFolder("Reports");
            string reportId = Guid.NewGuid().ToString();
            new ORM<StoredReport>().Store(new StoredReport { ReportId = reportId, ReportName = "Orders", FolderId = folderId, Definition = new ReportDefinition() });
            // Reads the report tree afresh on each call and returns the children of its single
            // root node, so favorites can be checked after each change.
            Func<ReportForTree[]> favorites = () => new ReportViewServiceClient().GetReportsForTree(session, null, null, null, false, false, true).Single().Children;

            Page().AddReportToFavorites(reportId, folderId);
            // In the favorites tree the node's Id equals the report id.
            Assert.Equal(reportId, favorites().Single(r => r.ReportId == reportId).Id);
            Page().RemoveReportFromFavorites(reportId, folderId);
            Assert.DoesNotContain(favorites(), r => r.ReportId == reportId);

            // The last argument is a JSON array holding "Current"; the suggestion comes from the
            // report stored in this folder.
            ReportForTree[] suggested = (ReportForTree[])Page().GetReportsForSuggestion(null, null, folderId, "[\"Current\"]").Data;
            Assert.Equal("Orders", suggested.Single().Name);
        }

        [Fact]
        public void AccountInfoAndFolderDataAreStoredOnTheFolder()
        {
            string folderId = NewFolder("Home");
            // Declares FirstName and City as folder data with empty values, so the later saves
            // have those fields to fill.
            FolderService.Instance.CommitAdditionalFolderData(session, folderId, new[] { new DataPair("FirstName", ""), new DataPair("City", "") });

            // Saves City as Oslo, which the steps below overwrite.
            Page().SaveAccountInfo(new AccountInfoModel { FolderID = folderId, FirstName = "Ann", City = "Oslo" });
            PageController page = Page();
            // Sets City on the same controller that then commits it with SaveFolderData. The
            // read-back shows Bergen replacing Oslo, while FirstName keeps the value from
            // SaveAccountInfo.
            Assert.True((bool)page.SaveDataElement(folderId, "Bergen", "City").Data);
            page.SaveFolderData(folderId);

            DataPair[] data = FolderService.Instance.GetFolderViewData(session, folderId, null).FolderData;
            Assert.Equal("Ann", data.Single(d => d.Name == "FirstName").OutputValue);
            Assert.Equal("Bergen", data.Single(d => d.Name == "City").OutputValue);
        }

        [Fact]
        public void NotificationToMeIsSavedFromItsEditorAndEditedAgain()
        {
            string folderId = NewFolder("Watched");
            // The editor's model names a registered editing context. The test sets its values by
            // property path and completes it with Save, as the property grid would.
            ContextProviderNodeModel editor = (ContextProviderNodeModel)((PartialViewResult)Page().EditNotificationToMe(folderId, null, null)).Model;
            PortalContexts.SetValue(editor.EditingContextID, new[] { "Notification Information", "NotificationTypeName" }, "Document");
            PortalContexts.SetValue(editor.EditingContextID, new[] { "Notification Information", "NotificationModes" }, new[] { "Batch" });
            PortalContexts.EditComplete(editor.EditingContextID, EditCompleteType.Save);

            // Fetched by the folder column; Single() shows that the save stored exactly one
            // notification for the folder.
            Notification stored = new ORM<Notification>().Fetch(new WhereCondition[] { new FieldWhereCondition("entity_folder_id", QueryMatchType.Equals, folderId) }, false, true).Single();
            Assert.Equal(new[] { "Batch" }, stored.NotificationModes);
            // Enabled and the account id were never set by the test, so the save must fill them.
            Assert.True(stored.Enabled);
            Assert.Equal(AccountService.Instance.GetCurrentAccountID(session), stored.AccountID);
            // Passing the stored NotificationID reopens the editor over that notification. Its
            // provider's target must carry the type name set above.
            ContextProviderNodeModel again = (ContextProviderNodeModel)((PartialViewResult)Page().EditNotificationToMe(folderId, null, null, stored.NotificationID)).Model;
            Assert.Equal("Document", ((NotifyToMeData)((ReflectionContextProvider)PortalContexts.GetRegisteredProvider(again.EditingContextID)).Target).NotificationTypeName);
        }

        [Fact]
        public void ContactDetailsAreAddedAndListedForTheirOwner()
        {
            // The owner is a bare GUID, not a folder, so the lists can only hold what this test
            // adds.
            string owner = Guid.NewGuid().ToString();
            Page().AddAddress(new Address { City = "Oslo" }, owner);
            // Puts the phone into an edit context under the name Input, the way a form editor
            // would, and returns its key.
            string editing = FormEditService.Instance.GetEditObjectContext(session, new DataPair("Input", new Phone { Number = "555" }));
            // The phone type comes from the "Fax" string passed to the action, not from the phone
            // object.
            Assert.Equal(PhoneType.Fax, ((Phone)Page().AddPhoneFromEditorContext(editing, owner, "Fax").Data).PhoneType);
            Page().AddOtherContact(new OtherContact { Name = "Web", Value = "example.org" }, owner);

            Assert.Equal("Oslo", ((Address[])Page().GetAddressList(owner, "true").Data).Single().City);
            Assert.Equal("555", ((Phone[])Page().GetPhoneList(owner, "false").Data).Single().Number);
            Assert.Equal("example.org", ((OtherContact[])Page().GetOtherContactList(owner, "true").Data).Single().Value);
            // No email address was added, so the list action returns null data.
            Assert.Null(Page().GetEmailAddressList(owner, "").Data);
        }

        [Fact]
        public void ApprovalLevelTakesTheEditedDataAndApproverCount()
        {
            // Two empty levels, addressed below by index strings.
            ApprovalChain chain = new ApprovalChain { Levels = new[] { new ApprovalData(), new ApprovalData() } };
            string key = PortalContexts.RegisterDynamicObjectContext(chain, Guid.NewGuid().ToString());
            // The approver count " Any ", padded with spaces, must be parsed into
            // HowManyApprovers.Any on the level at index 1.
            Page().SaveApprovalTypeInContext(key, "1", " Any ");
            Assert.Equal(HowManyApprovers.Any, ((ApprovalChain)PortalContexts.GetRegisteredObject(key)).Levels[1].HowManyApprovers);

            string popup = FormEditService.Instance.GetEditObjectContext(session, new DataPair("Input", new ApprovalData { HowManyApprovers = HowManyApprovers.Any }));
            // The key joins the popup's edit context and the chain's context with '$'. The answer
            // joins the level index and the approver count with '#', and the popup's value is also
            // written into level 0.
            Assert.Equal("0#Any", ((JsonResult)Page().GetApprovalAdvancedPopupData(popup + "$" + key, "0")).Data);
            Assert.Equal(HowManyApprovers.Any, ((ApprovalChain)PortalContexts.GetRegisteredObject(key)).Levels[0].HowManyApprovers);
        }

        [Fact]
        public void FilesAreDownloadedFromTheSessionAndFromTheirStoredReference()
        {
            Page();
            // Returns the key under which the file is held.
            string held = FileHolder.StorInSession(new FileData("a.txt", new byte[] { 1, 2 }));
            Assert.Equal(new byte[] { 1, 2 }, Page().SingleFileDownloadFileData(held).FileContents);

            // The 120000 bytes are uploaded in three chunks of 40000 bytes, at offsets 0, 40000
            // and 80000. Byte values repeat every 256, so a chunk in the wrong order would change
            // the contents.
            byte[] contents = Enumerable.Range(0, 120000).Select(i => (byte)i).ToArray();
            FileReferenceServiceClient files = new FileReferenceServiceClient();
            FileReference reference = files.StartUpload(session, "big.bin", contents.Length, DateTime.Now);
            for (int offset = 0; offset < contents.Length; offset += 40000)
                files.UploadChunk(session, reference.Id, contents.Skip(offset).Take(40000).ToArray());
            files.FinishUpload(session, reference.Id);
            // The session now holds only the stored reference, not the bytes. The download must
            // rebuild all the chunks and keep the upload's file name.
            string key = FileHolder.StorInSession(reference);
            FileContentResult download = Page().MultiFileDownloadReference(key);
            Assert.Equal(contents, download.FileContents);
            Assert.Equal("big.bin", download.FileDownloadName);
        }

        [Fact]
        public void LogViewerShowsTheLogsEntries()
        {
            string text = "page log " + Guid.NewGuid();
            // A two-line message: the row must start with the unique text and end with the second
            // line, so the whole message is kept in one entry.
            new Log("Tests").Error(text + Environment.NewLine + "second line");
            object data = Page().GetLogViewerPartData().Data;
            // The data object exposes its rows through an aaData property, read here by
            // reflection; each row is a dictionary of column values.
            object[] rows = (object[])data.GetType().GetProperty("aaData").GetValue(data);
            Dictionary<string, object> row = rows.Cast<Dictionary<string, object>>().Single(r => ((string)r["Message"]).StartsWith(text));
            Assert.Equal("ERROR", row["Level"]);
            Assert.EndsWith("second line", (string)row["Message"]);
        }

        /// <summary>A row of the data grid below.</summary>
        public class GridRow
        {
            public string Name { get; set; }
            public int Count { get; set; }
        }

        /// <summary>
        /// Registers an editing context over the row, with a filter that accepts every property. It
        /// returns the context id the grid actions read the new or edited row from.
        /// </summary>
        static string RowEditor(GridRow row)
        {
            return PortalContexts.RegisterProviderContext(new FilteredContextProvider((p, path) => true, new ReflectionContextProvider(row), true));
        }

        [Fact]
        public void DataGridRowsAreAddedEditedAndRemoved()
        {
            // The grid is typed to GridRow and starts with an empty list of returned data.
            SilverDynamicDataGrid grid = new SilverDynamicDataGrid { Type = new DecisionsNativeType(typeof(GridRow)), ConsumeDataReturnValue = new List<Dictionary<string, object>>() };
            typeof(Decisions.Silverlight.UI.Forms.SilverFormComponentBase).GetProperty("ComponentId").SetValue(grid, Guid.NewGuid()); // as a stored form gives it
            SilverVerticalStack stack = new SilverVerticalStack();
            stack.Children.Add(new SilverStackChildInfo(grid));
            string flowTrackingId = Guid.NewGuid().ToString();
            // Caches a form surface whose root stack holds the grid, keyed by the flow tracking id
            // and form id "f1". The grid actions look the grid up there by its ComponentId.
            ZalvoVia.Mvc.Host.Helpers.UserDataCache.SetValue(flowTrackingId, "f1", "BaseFormRunSurface", new ZalvoVia.Mvc.Host.Helpers.BaseFormRunSurface(new SilverlightPageViewModel { Root = stack }));
            // Builds the request model for a grid action: an editing context, plus the indexes of
            // the selected rows.
            Func<string, int[], DynamicGridEditorModel> model = (context, rows) => new DynamicGridEditorModel { EditingContextId = context, ComponentId = grid.ComponentId.ToString(),
                FormId = "f1", FlowTrackingId = flowTrackingId, SelectedRowIndexs = rows };

            Page().AddDataGridFromEditorContext(model(RowEditor(new GridRow { Name = "a" }), null));
            Page().AddDataGridFromEditorContext(model(RowEditor(new GridRow { Name = "b" }), null));
            // Editing the row at index 1 replaces row b with row c.
            Page().EditDataGridFromEditorContext(model(RowEditor(new GridRow { Name = "c" }), new[] { 1 }));
            // An inline edit has no editing context. It names a column and gives the value as
            // text, which must be converted to the int 7 for row 0.
            DynamicGridEditorModel inline = model(null, new[] { 0 });
            inline.EditingColumnName = "Count";
            inline.EditingColumnValue = "7";
            Page().UpdateOnInlineEditDataGrid(inline);
            Assert.Equal(new[] { "a", "c" }, grid.TypedContent.gridDataSource.Cast<GridRow>().Select(r => r.Name));
            Assert.Equal(7, ((GridRow)grid.TypedContent.gridDataSource[0]).Count);

            // Removing row 0 leaves row c, whose _RowIndex is renumbered to 0 in the returned
            // data.
            var left = (List<Dictionary<string, object>>)Page().RemoveSelectedRowsFromDataGrid(model(null, new[] { 0 })).Data;
            Assert.Equal("c", left.Single()["Name"]);
            Assert.Equal(0, left.Single()["_RowIndex"]);
        }

        [Fact]
        public void DeletedGridRowCountsOnlyTheRowsThere()
        {
            // Four entries, one of them null. Row id "2" names the entry "b", so "a", null and "c"
            // remain.
            string formData = PortalContexts.RegisterDynamicObjectContext(new object[] { "a", null, "b", "c" }, Guid.NewGuid().ToString());
            string processed = PortalContexts.RegisterDynamicObjectContext(new object[0], Guid.NewGuid().ToString());
            Page().DeleteDataGridFromEditorContext(new DynamicGridEditorModel { ContextIDForFormData = formData, ContextIDForProcessedData = processed, CurrentRowId = "2" });
            Assert.Equal(new object[] { "a", null, "c" }, (object[])PortalContexts.GetRegisteredObject(formData));
            // After the delete, the processed-data context holds the same array object as the
            // form-data context.
            Assert.Same(PortalContexts.GetRegisteredObject(formData), PortalContexts.GetRegisteredObject(processed));
        }

        [Fact]
        public void DeletedGridRowPastTheRowsThereRemovesNone()
        {
            // Three entries; row id "3" is one past the last index, so nothing is removed.
            string formData = PortalContexts.RegisterDynamicObjectContext(new object[] { "a", null, "b" }, Guid.NewGuid().ToString());
            string processed = PortalContexts.RegisterDynamicObjectContext(new object[0], Guid.NewGuid().ToString());
            Page().DeleteDataGridFromEditorContext(new DynamicGridEditorModel { ContextIDForFormData = formData, ContextIDForProcessedData = processed, CurrentRowId = "3" });
            Assert.Equal(new object[] { "a", null, "b" }, (object[])PortalContexts.GetRegisteredObject(formData));
        }
    }
}
