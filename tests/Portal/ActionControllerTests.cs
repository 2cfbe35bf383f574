/*
 * Calls ActionController methods the way MVC would. Each controller is built by
 * ServerFixture.Request with the admin session and one shared browser session, and the test then
 * casts the ActionResult and checks its view name, model or data. Before each call, a test stores
 * the rows it needs through the ORM, such as actions from StoreAction, entity headers, files and
 * registrations. Most tests put fresh GUIDs into ids and type names, so rows left in the shared
 * database by other tests don't match. The nested handler classes are named in stored actions by
 * their full type name and record what they were given in static fields, which the test reads
 * after the controller call. Tree and import tests put a model into ControlDataCache under a key
 * and then pass that key to the controller.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using TorveNor.Data.ORMapper;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.Report;
using TorveNor.Design.Report.Service;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Actions.Common;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Services.Relations;
using TorveNor.ServiceLayer.Utilities;
using Xunit;
using ZalvoVia.Mvc.Host.Controllers;
using ZalvoVia.Mvc.Host.Models;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;

namespace Tests.Portal
{
    /// <summary>
    /// ActionController's jobs as MVC calls them: the request's user is the logged-in admin, the server's services run
    /// in-process (PortalServicesTests hosts them). Needs the local PostgreSQL.
    /// </summary>
    [Collection("Server")]
    public class ActionControllerTests
    {
        /// <summary>
        /// Set once in the static constructor. Every call in this class runs as this user, except
        /// for the second user's picker in the favorites test.
        /// </summary>
        static readonly SessionUserContext session;

        /// <summary>
        /// Static field initializers run before this body, in text order, so the browserSession
        /// initializer below calls ServerFixture.NewSession before UsePortalFolder and Login run.
        /// All of this happens once, before any test of the class uses the controller.
        /// </summary>
        static ActionControllerTests()
        {
            ServerFixture.UsePortalFolder();
            session = ServerFixture.Login();
        }

        /// <summary>
        /// The one browser session given to every controller this class builds. Session state that
        /// one controller stores is therefore there for the next, within a test and across tests.
        /// </summary>
        static readonly System.Web.SessionState.HttpSessionStateContainer browserSession = ServerFixture.NewSession();

        /// <summary>
        /// Each call gives a new controller for the request path /Action with the given query
        /// string. It is internal so that component tests can make the same request before running
        /// a component.
        /// </summary>
        internal static ActionController Controller(string query = "")
        {
            return ServerFixture.Request(new ActionController(), session, "/Action", query, browserSession);
        }

        static void StoreAction(string uniqueName, bool isDefault, string serverHandler)
        {
            // The third part of the bar-separated unique name becomes the action's Name
            // (Folder|Manage|Overview gives Overview). A name with fewer than three parts makes
            // the [2] index throw IndexOutOfRangeException. serverHandler is a full type name, or
            // null for an action with no handler.
            new ORM<EntityTypeAction>().Store(new EntityTypeAction() { ActionUniqueName = uniqueName, EntityTypeName = typeof(Folder).FullName, Name = uniqueName.Split('|')[2], Category = "Manage", IsDefaultGridAction = isDefault, ServerHandlerClassName = serverHandler });
        }

        [Fact]
        public void RunActionShowsTheDefaultHandlerForTheEntity()
        {
            StoreAction("Folder|Manage|Overview", false, null);
            // The unique name is URL-encoded as a browser would send it. The action has no server
            // handler, so the controller answers with its unknown-handler view for the public
            // folder.
            PartialViewResult result = (PartialViewResult)Controller().RunAction(HttpUtility.UrlEncode("Folder|Manage|Overview"), SystemFolder.PublicFolder.ToString());
            Assert.Equal("~/Views/Action/UnkownActionHandler.cshtml", result.ViewName);
            MvcExecuteActionModel model = (MvcExecuteActionModel)result.Model;
            Assert.Equal("Public", model.EntityHeader.EntityName);
            // The ViewBag carries only the action's Name, Overview, not the full unique name.
            Assert.Equal("Overview", result.ViewBag.actionUniqueId);
            // Assert.Throws needs the exact type Exception, so a subclass thrown for the missing
            // action would fail the test.
            Assert.Throws<Exception>(() => Controller().RunAction("Folder|Manage|Missing", SystemFolder.PublicFolder.ToString()));
        }

        [Fact]
        public void GroupActionNewWindowAndMobile()
        {
            StoreAction("Folder|Manage|Review", false, null);
            // The JSON lists two entities: the public folder and the id x, which names no stored
            // entity. Both still get an entry, which gives the count of 2.
            PartialViewResult group = (PartialViewResult)Controller().RunGroupAction("Folder|Manage|Review", "[{\"EntityId\":\"" + SystemFolder.PublicFolder + "\"},{\"EntityId\":\"x\"}]", null);
            Assert.Equal(2, ((MvcExecuteActionModel)group.Model).EntityActionsInfo.Length);
            // The encoded %7C separators are decoded back to bars before the name goes into the
            // ViewBag.
            ViewResult window = (ViewResult)Controller().RunActionsInNewWindow("Folder%7CManage%7CReview", "e1");
            Assert.Equal("Folder|Manage|Review", window.ViewBag.ActionUniqName);
            // An empty ActionDetailsModel gives a redirect. With a title and a params dictionary
            // the controller renders a partial instead, and it decodes the title, so a%20b becomes
            // a b.
            Assert.IsType<RedirectToRouteResult>(Controller().RunActionMobile(new ActionDetailsModel()));
            Assert.Equal("a b", ((ActionDetailsModel)((PartialViewResult)Controller().RunActionMobile(new ActionDetailsModel { Title = "a%20b", ParamsPair = new System.Collections.Generic.Dictionary<string, object>() })).Model).Title);
        }

        [Fact]
        public void SystemInformationAndImportIntoTheActionsFolder()
        {
            PartialViewResult info = (PartialViewResult)Controller().SystemInformation();
            Assert.True(info.ViewBag.IsSystemInformationPopup);

            // The id is unique to each run. The serialized folder names a parent that does not
            // exist.
            string id = "IMPORTED " + Guid.NewGuid();
            ActionController controller = Controller();
            // UploadImportedFile finds its model only through the cache key import1, so the model
            // has to be stored under that key before the call. The model's one file is the
            // serialized folder.
            ZalvoVia.Mvc.Host.Areas.HtmlPage.Models.ControlDataCache.Store("import1", new ZalvoVia.Mvc.Host.Areas.HtmlPage.Models.ControlDataModel { Model = new ZalvoVia.Mvc.Host.Areas.HtmlPage.Models.ImportEntitiesActionModel {
                ExecuteActionModel = new MvcExecuteActionModel { FolderId = SystemFolder.PublicFolder.ToString() },
                filesToImport = { new TorveNor.Data.DataTypes.FileData("f.xml", TorveNor.Design.ConfigurationStorage.ObjectGraphSerializer.Serialize(new Folder(id, "Imported", "NO SUCH FOLDER"))) } } });
            // In this import mode, an entity whose parent folder is missing goes to the model's
            // FolderId, the public folder, as the last assert checks.
            JsonResult result = (JsonResult)controller.UploadImportedFile("import1", "Import any with Parent Folder Missing as Root Folder");
            Assert.Equal(1, ((TorveNor.ServiceLayer.Services.ImportExport.ImportResult)result.Data).ImportedEntitiesCount);
            Assert.Equal(SystemFolder.PublicFolder.ToString(), new ORM<Folder>().Fetch(id).EntityFolderID);
        }

        [Fact]
        public void DefaultActionIsTheDefaultGridOne()
        {
            StoreAction("Folder|Manage|Open", true, null);
            // Open is stored as the default grid action for folders, so it comes back as the
            // folder's default action.
            JsonResult result = (JsonResult)Controller().GetDefaultAction(SystemFolder.PublicFolder.ToString(), typeof(Folder).FullName);
            Assert.Equal("Folder|Manage|Open", ((ActionHeader)result.Data).ActionUniqueName);
            // Filtering by name with a list that holds only Overview leaves no default action, so
            // the controller returns null instead of a JsonResult.
            Assert.Null(Controller().GetDefaultAction(SystemFolder.PublicFolder.ToString(), typeof(Folder).FullName, filterByName: true, actionNamesToFilter: "[\"Overview\"]"));
        }

        [Fact]
        public void ReportFiltersPropertyGridSetsTheViewsConfiguration()
        {
            StoredReport report = Tests.Report.ReportViewServiceTests.StoreOrdersReport(Guid.NewGuid().ToString());
            // The view starts with the text filter ts and grid output; ShowfiltersRTE then opens a
            // property grid on that view's configuration.
            ReportViewContext view = new ReportViewServiceClient().BuildReportViewInfo(session, report.ReportId, null, null, null, new ReportViewConfiguration { TextFilter = "ts" }, 0, ReportTextOutputType.Grid);
            PartialViewResult result = (PartialViewResult)Controller().ShowfiltersRTE(view.ContextId, "r1", "true", "done");
            Assert.Equal("~/Views/Action/PropertyGrid/PropertyGridView.cshtml", result.ViewName);
            ContextProviderNodeModel grid = (ContextProviderNodeModel)result.Model;
            // TextFilter shows as a plain value node holding ts, while Sorts is a list node.
            Assert.Equal("ts", grid.ContextProviderNode.Children.Single(c => c.Node.Name == "TextFilter").Value.OutputValue);
            Assert.IsType<ContextListPropertyNode>(grid.ContextProviderNode.Children.Single(c => c.Node.Name == "Sorts").Node);

            // SetValue is static and writes straight into the editing context, turning the string
            // 2 into RowsPerPage. Refreshing that node afterwards shows the int 2.
            ActionController.SetValue(grid.EditingContextID, "RowsPerPage", "2");
            PartialViewResult node = (PartialViewResult)Controller().RefreshPropertyGridNode(grid.EditingContextID, "RowsPerPage");
            Assert.Equal("~/Views/Action/PropertyGrid/PropertyNodeView.cshtml", node.ViewName);
            Assert.Equal(2, ((ContextProviderNodeModel)node.Model).ContextProviderNode.Value.OutputValue);
            // The new RowsPerPage reaches the report view itself, which now reports 3 pages when
            // its data is refreshed.
            Assert.Equal(3, new ReportViewServiceClient().RefreshReportData(session, view.ContextId, null, 0, ReportTextOutputType.Grid).PageCount);
            // An editor id that does not exist gives an empty ContentResult, not an exception.
            Assert.Equal("", ((ContentResult)Controller().RefreshPropertyGridNode("no such editor", "RowsPerPage")).Content);
        }

        [Fact]
        public void CalendarEditorStoresTheEditedDate()
        {
            var usage = new TorveNor.Utilities.Profiler.ProcessorUsage { When = new DateTime(2026, 1, 1) };
            // The editor is registered over the usage instance itself, so a submitted value
            // changes that object directly.
            string editorId = ContextProviderService.Instance.RegisterEditor(session, TorveNor.Design.Form.FormEditService.Instance.GetEditObjectContext(session, new TorveNor.ServiceLayer.Services.ContextData.DataPair("Input", usage)));
            // The submitted date string is parsed and written into the When property through the
            // editor id.
            Controller().SubmitCalendarEditorValue(editorId, "When", "true", "false", "2026-03-01", "2026-01-01");
            Assert.Equal(new DateTime(2026, 3, 1), usage.When);
        }

        /// <summary>
        /// Run records the entity id and the answer, joined by a colon. Notes is static, so the
        /// value stays set from one test to the next.
        /// </summary>
        public class Approve : IServerActionHandler
        {
            public static string Notes;
            public void Run(AbstractUserContext userContext, BaseActionType action, EntityAction entity, object answer) { Notes = entity.EntityId + ":" + answer; }
        }

        [Fact]
        public void MultiApproveRunsTheActionsServerHandlerAndMultiDeleteDeletes()
        {
            StoreAction("Folder|Manage|Approve", false, typeof(Approve).FullName);
            // The JSON names the action and the entity F1, and ok is the answer, so the handler
            // records F1:ok.
            Controller().ProcessMultiApproveAction("[{\"ActionUniqueName\":\"Folder|Manage|Approve\",\"EntityId\":\"F1\"}]", "ok");
            Assert.Equal("F1:ok", Approve.Notes);

            // EnsureFolder creates a folder whose id is the given name. The delete JSON then
            // refers to it by that id and its type name.
            Folder folder = FolderService.Instance.EnsureFolder("ACTION TEST FOLDER", "Action test", null);
            Controller().DeleteMultiEntityAction("[{\"EntityId\":\"ACTION TEST FOLDER\",\"EntityTypeName\":\"" + typeof(Folder).FullName + "\"}]");
            Assert.Null(new ORM<Folder>().Fetch(folder.FolderID));
        }

        [Fact]
        public void EntityPickerSearchNamesTheFolderOfSameNamedEntities()
        {
            // The second stored entity's folder must exist, so the system folders are created
            // first.
            new RenroNix.CheckAndEnforceSystemFolders().Initialize(); // "SYSTEM FOLDER"
            string type = "Picker" + Guid.NewGuid().ToString("N");
            foreach (string folder in new[] { SystemFolder.PublicFolder.ToString(), "SYSTEM FOLDER" })
                new ORM<EntityHeaderData>().Store(new EntityHeaderData { EntityName = "Needle", FolderID = folder, TypeName = type });
            // Searching for the prefix Need finds both entities. Each result names its folder in
            // brackets, which tells the two apart.
            ContentResult result = (ContentResult)Controller().GetSearchElementResult("{\"EntityTypeInfos\":[{\"EntityTypeName\":\"" + type + "\"}],\"Settings\":{}}", "Need");
            Assert.Contains(">Needle [Public]</li>", result.Content);
            Assert.Contains(">Needle [System]</li>", result.Content);
        }

        [Fact]
        public void RelationsTreeExpandsAnAccountsGroupRelation()
        {
            // The admin's own account is the source of the first relation.
            string accountId = new AccountServiceClient().GetCurrentAccountID(session), groupId = Guid.NewGuid().ToString();
            new ORM<TorveNor.ServiceLayer.Services.Accounts.Group>().Store(new TorveNor.ServiceLayer.Services.Accounts.Group { GroupId = groupId, EntityName = "Sales" });
            RelationInfo manages = new RelationInfo { EntityName = "manages" };
            new ORM<RelationInfo>().Store(manages);
            // Two relations of the same kind are stored: one from the account to the group, and
            // one from the group back to the account.
            new ORM<AccountRelation>().Store(new AccountRelation { FromAccountId = accountId, RelationInfoId = manages.Id, RelationType = RelationType.Group, ToGroupId = groupId });
            new ORM<GroupRelation>().Store(new GroupRelation { FromGroupId = groupId, RelationInfoId = manages.Id, RelationType = RelationType.Account, ToAccountId = accountId });
            ActionController controller = Controller(); // the request the tree is built in
            ViewRelationsRootNodeModel root = new ViewRelationsRootNodeModel(ViewRelationsActionSourceType.Account, accountId);
            // The root is loaded before it is cached under relations1, because the controller
            // finds it there by that key.
            root.Model.Initialize();
            ZalvoVia.Mvc.Host.Areas.HtmlPage.Models.ControlDataCache.Store("relations1", new ZalvoVia.Mvc.Host.Areas.HtmlPage.Models.ControlDataModel { Model = root });
            // The node path is the display text of the account-to-group node. Its children include
            // the group's relation back to the account, shown by the default account's email
            // address.
            JsonResult result = (JsonResult)controller.GetRelationTreeExpandedNodes("relations1", "[Account relation] --manages--> [Group] Sales");
            Assert.Contains("[Group relation] --manages--> [Account] " + Settings.GetSettings().DefaultAccountEmailAddress, (string[])result.Data);
        }

        [Fact]
        public void ApprovalChainEditorLevelIsTheLastLevelsIndex()
        {
            // The chain has three levels, all null, and the editor level is the last index: a
            // length of 3 gives 2.
            string contextId = ZalvoVia.Mvc.Host.Models.PropertyGrid.DynamicObjectContextProvider.RegisterDynamicObjectContext(new TorveNor.ServiceLayer.Services.Approvals.ApprovalChain { Levels = new TorveNor.ServiceLayer.Services.Approvals.ApprovalData[3] }, "");
            Assert.Equal(2, Controller().GetApprovalChainEditorLevel(contextId).Data);
        }

        [Fact]
        public void ImagePickerListsAFoldersSharedImagesAndDocuments()
        {
            string folderId = Guid.NewGuid().ToString();
            // The image bytes 1 and 2 make the base64 text AQI= in the JPEG data URL asserted
            // below.
            new ORM<TorveNor.ServiceLayer.Services.Image.ImageDocument>().Store(new TorveNor.ServiceLayer.Services.Image.ImageDocument { Name = "logo", FolderId = folderId, Contents = new byte[] { 1, 2 } });
            new ORM<TorveNor.ServiceLayer.Services.Document.Document>().Store(new TorveNor.ServiceLayer.Services.Document.Document { DocumentName = "terms.pdf", EntityFolderID = folderId });
            // The picker kind Shared lists the folder's images as HTML strings; the kind Document
            // lists its documents.
            string shared = string.Join("", (System.Collections.Generic.List<string>)((JsonResult)Controller().LoadGenericPickerEntities(folderId, "Shared")).Data);
            Assert.Contains("src='data:image/jpeg;base64,AQI='", shared);
            Assert.Contains("<span class='imageLabel'>logo</span>", shared);
            Assert.Contains("terms.pdf", string.Join("", (System.Collections.Generic.List<string>)((JsonResult)Controller().LoadGenericPickerEntities(folderId, "Document")).Data));
        }

        [Fact]
        public void DataDefinitionPickerExpandsARulesInput()
        {
            // The rule takes one input, Order, of type Folder. It is saved as a serialized
            // registration so that a rule edit session can be opened on it.
            TorveNor.Design.Flow.Flow rule = new TorveNor.Design.Flow.Flow { Name = "Rule", InputData = new[] { new TorveNor.Design.Flow.Mapping.DataDescription(typeof(Folder), "Order") } };
            TorveNor.ServiceLayer.Services.ConfigurationStorage.ElementRegistration registration = new TorveNor.ServiceLayer.Services.ConfigurationStorage.ElementRegistration { EntityName = rule.Name };
            registration.SetData(TorveNor.Design.ConfigurationStorage.ObjectGraphSerializer.Serialize(rule));
            new ORM<TorveNor.ServiceLayer.Services.ConfigurationStorage.ElementRegistration>().Store(registration);
            string sessionId = new TorveNor.Design.Flow.Service.RuleEditServiceClient().OpenRuleForEditing(session, registration.ComponentRegistrationId);
            ActionController controller = Controller(); // the request the tree is built in
            RootDataDefinitionNodeModel root = new RootDataDefinitionNodeModel(sessionId, TorveNor.Utilities.Data.DataDescriptionType.readable);
            root.Model.Initialize();
            ZalvoVia.Mvc.Host.Areas.HtmlPage.Models.ControlDataCache.Store("rule1", new ZalvoVia.Mvc.Host.Areas.HtmlPage.Models.ControlDataModel { Model = root });
            // The result data is an array of key and value pairs, made into a dictionary here.
            // DataPath holds the expanded path, and Node holds strings for its children.
            var result = ((System.Collections.Generic.KeyValuePair<string, object>[])((JsonResult)controller.GetDataDescriptionTreeExpandedNodes("rule1", "Order", null)).Data).ToDictionary(p => p.Key, p => p.Value);
            Assert.Contains("FullPath#$#true", (System.Collections.Generic.IEnumerable<string>)result["Node"]);
            Assert.Equal("Order", result["DataPath"]);
        }

        [Fact]
        public void DataDefinitionTreeReportsAFailedLoad()
        {
            Controller(); // the request the tree is built in
            // A random session id names no rule session.
            RootDataDefinitionNodeModel root = new RootDataDefinitionNodeModel(Guid.NewGuid().ToString(), TorveNor.Utilities.Data.DataDescriptionType.readable);
            Exception error = null;
            // The handler is attached before Initialize, because the failed load is reported
            // through InitializeError and not by a throw. error?.Message stays null if no error is
            // raised, and Assert.Contains then fails.
            root.Model.InitializeError += (s, e) => error = e.Error;
            root.Model.Initialize();
            Assert.Contains("No rule session", error?.Message);
        }

        [Fact]
        public void AssignmentsOfAFolderInAState()
        {
            string folderId = Guid.NewGuid().ToString();
            // AllAssignments is a comma-separated list with spaces at both ends.
            new ORM<TorveNor.ServiceLayer.Services.Assignments.Assignment>().Store(new TorveNor.ServiceLayer.Services.Assignments.Assignment { EntityName = "Review", AllAssignments = " a@x.com,b@x.com ", State = "Assigned", EntityFolderID = folderId });
            // The result trims the list and splits it into its two addresses, for the one
            // assignment in the requested state.
            var result = (System.Collections.Generic.List<ZalvoVia.Mvc.Host.Helpers.AssignmentResult>)((JsonResult)Controller().GetAssignments(folderId, "true", "Assigned")).Data;
            Assert.Equal(new[] { "a@x.com", "b@x.com" }, Assert.Single(result).Assignments);
        }

        public class Pick : IServerActionHandler
        {
            /// <summary>
            /// Answer keeps whatever the last action run with this handler received. Both the group
            /// picker test and the upload test read it.
            /// </summary>
            public static object Answer;
            public void Run(AbstractUserContext userContext, BaseActionType action, EntityAction entity, object answer) { Answer = answer; }
        }

        [Fact]
        public void GroupPickerRunsTheActionWithTheNamedGroups()
        {
            StoreAction("Folder|Manage|PickGroups", false, typeof(Pick).FullName);
            string name = "Group " + Guid.NewGuid();
            new ORM<TorveNor.ServiceLayer.Services.Accounts.Group>().Store(new TorveNor.ServiceLayer.Services.Accounts.Group { EntityName = name });
            // The group name is unique to the run, so PickGroups finds exactly one group and hands
            // the handler a Group array with that one entry.
            Controller().PickGroups("Folder|Manage|PickGroups", SystemFolder.PublicFolder.ToString(), name);
            Assert.Equal(name, Assert.Single((TorveNor.ServiceLayer.Services.Accounts.Group[])Pick.Answer).EntityName);
        }

        [Fact]
        public void EntityPickerLoadsAFoldersEntitiesOfTheType()
        {
            string folderId = Guid.NewGuid().ToString(), type = "Loaded" + Guid.NewGuid().ToString("N");
            new ORM<EntityHeaderData>().Store(new EntityHeaderData { EntityName = "Invoice 7", FolderID = folderId, TypeName = type });
            // The folder and the type are both new, so the one stored entity is the only match and
            // the content is a single list item.
            ContentResult result = (ContentResult)Controller().LoadEntities(new EntityPickerContentModel { EntityTypeInfos = new[] { new EntityTypeInfo { EntityTypeName = type } } }, folderId);
            Assert.StartsWith("<li data-entityId=", result.Content);
            Assert.EndsWith(">Invoice 7</li>", result.Content);
        }

        [Fact]
        public void EntityPickerKeepsTheUsersFolderVisibilityAndFavoritesWhileAnotherUserPicks()
        {
            string email = "second@localhost", type = "Favored" + Guid.NewGuid().ToString("N");
            // A second user with their own home folder, used to check that one user's picker
            // leaves the other's settings alone.
            AccountService.Instance.EnsureAccount(email, email, "second", FolderService.Instance.EnsureFolder(email + " HOME", email, null).FolderID);
            SessionUserContext second = new AccountServiceClient().LoginUser(new PasswordCredentialsUserContext { UserID = email, Password = "second" });
            // For each user, an entity is stored in the public folder and marked as that user's
            // favorite. favorites[0] is the admin's entity.
            string[] favorites = new[] { session, second }.Select(user =>
            {
                EntityHeaderData entity = new EntityHeaderData { Id = Guid.NewGuid().ToString(), EntityName = "Favorite", FolderID = SystemFolder.PublicFolder.ToString(), TypeName = type };
                new ORM<EntityHeaderData>().Store(entity);
                new ORM<FavoriteReturn>().Store(new FavoriteReturn { Id = Guid.NewGuid().ToString(), AccountId = AccountService.Instance.GetCurrentAccountID(user), ReferenceId = entity.Id });
                return entity.Id;
            }).ToArray();
            // ShowFolders is the PickerFolders flags cast to int, so FAVORITES | SHARED carries
            // both bits in one number.
            Func<PickerFolders, string> model = shown => "{\"EntityTypeInfos\":[{\"EntityTypeName\":\"" + type + "\"}],\"Settings\":{\"ShowFolders\":" + (int)shown + "}}";

            // the user's choice of folder visibility shows the shared folder; another user's picker does not take the user's favorites
            PartialViewResult tree = (PartialViewResult)Controller().UpdateFolderVisibilityAndRefreshTree(null, model(PickerFolders.FAVORITES | PickerFolders.SHARED), null, null, "ManagedVisibility");
            Assert.Contains("[Shared: Public]", ((FolderInfoData[])tree.ViewBag.FolderDataList).Select(f => f.FolderName));
            // a picker left at the default visibility (All) shows its folders too
            tree = (PartialViewResult)ServerFixture.Request(new ActionController(), second, "/Action").RefreshEntityPickerRootFolderTreeView(null, model(PickerFolders.FAVORITES | PickerFolders.SHARED), null, null);
            Assert.Contains("[Shared: Public]", ((FolderInfoData[])tree.ViewBag.FolderDataList).Select(f => f.FolderName));
            // The admin's favorite folders still give only the admin's entity id, even though the
            // second user picked in between.
            Assert.Equal(favorites[0], ((JsonResult)Controller().GetUpdatedFavoriteFolders(model(PickerFolders.FAVORITES))).Data);
        }

        [Fact]
        public void ThemePickerSetsTheUsersTheme()
        {
            // The theme name comes in as the third argument and is saved on the current account.
            Controller().UpdateThemeValue(null, null, TorveNor.ServiceLayer.Services.Theme.ThemeService.DEFAULT_THEME_NAME);
            Assert.Equal(TorveNor.ServiceLayer.Services.Theme.ThemeService.DEFAULT_THEME_NAME, new AccountServiceClient().GetCurrentAccount(session).Theme);
        }

        [Fact]
        public void ServiceCatalogItemsTakeTheirNewOrder()
        {
            var items = new ORM<TorveNor.ServiceLayer.Services.ServiceCatalog.ServiceCatalogItem>();
            var a = new TorveNor.ServiceLayer.Services.ServiceCatalog.ServiceCatalogItem { CatalogItemOrder = 0 };
            var b = new TorveNor.ServiceLayer.Services.ServiceCatalog.ServiceCatalogItem { CatalogItemOrder = 1 };
            items.Store(a);
            items.Store(b);
            // The id list b|a puts b first, so b gets order 0 and a gets order 1, the reverse of
            // how they were stored.
            Controller().ReorderItems(null, "f", "c", b.ID + "|" + a.ID);
            Assert.Equal(new[] { 1, 0 }, new[] { items.Fetch(a.ID).CatalogItemOrder, items.Fetch(b.ID).CatalogItemOrder });
        }

        [Fact]
        public void FolderTimelineListsTheFoldersComments()
        {
            string folderId = Guid.NewGuid().ToString();
            var comment = new TorveNor.ServiceLayer.Services.Comment.Comment { EntityName = "Looks good", EntityFolderID = folderId, CreatedOnDate = DateTime.Now };
            new ORM<TorveNor.ServiceLayer.Services.Comment.Comment>().Store(comment);
            // The folder holds one stored comment, and the timeline for Comment entities must list
            // exactly that comment.
            PartialViewResult result = (PartialViewResult)Controller().RefreshFolderTimeLineList("false", "false", "Comment", folderId, "no cached timeline");
            Assert.Equal(comment.CommentId, Assert.Single(((FolderTimeLineDataModel)result.Model).items).EntityId);
        }

        [Fact]
        public void TimelineItemActionsPutPlainActionsBeforeCategories()
        {
            string type = "Timeline" + Guid.NewGuid().ToString("N");
            new ORM<EntityTypeAction>().Store(new EntityTypeAction() { ActionUniqueName = type + "|Edit", EntityTypeName = type, Name = "Edit", Category = "Manage" });
            // Open has no category, while Edit falls under the Manage category.
            new ORM<EntityTypeAction>().Store(new EntityTypeAction() { ActionUniqueName = type + "|Open", EntityTypeName = type, Name = "Open" });
            var buttons = (System.Collections.Generic.List<string>)((JsonResult)Controller().GetActionsForFolderTimelineItem("f", type, "e1")).Data;
            // Actions without a category come first as plain buttons, and category headings such
            // as Manage come last.
            Assert.Contains("IsCategory='False'", buttons.First());
            Assert.Contains(">Manage</span>", buttons.Last());
        }
            [Fact]
        public void IntegrationDetailsOfAFlowGiveItsAliasFormStepsAndPostUrl()
        {
            // The flow has one form step, s1, whose form id names no stored form.
            TorveNor.Design.Flow.Flow flow = new TorveNor.Design.Flow.Flow { Name = "Intake", Steps = new[] { new TorveNor.Design.Flow.FlowStep { StepId = "s1", Step = new TorveNor.Design.Flow.CoreSteps.Form.FormStep { FormId = "no such form" } } } };
            var registration = new TorveNor.ServiceLayer.Services.ConfigurationStorage.ElementRegistration { EntityName = "Intake", EntityFolderID = SystemFolder.PublicFolder.ToString(),
                ElementAttribute = new[] { TorveNor.ServiceLayer.Services.ConfigurationStorage.ElementType.DecisionFlow }, BehaviorType = "TorveNor.Design.Flow.PostToFlowBehavior" };
            registration.SetData(TorveNor.Design.ConfigurationStorage.ObjectGraphSerializer.Serialize(flow));
            new ORM<TorveNor.ServiceLayer.Services.ConfigurationStorage.ElementRegistration>().Store(registration);
            // The alias intake is linked to the registration's id, and the details are expected to
            // show it.
            new ORM<TorveNor.ServiceLayer.Services.Aliases.EntityAlias>().Store(new TorveNor.ServiceLayer.Services.Aliases.EntityAlias { EntityId = registration.ComponentRegistrationId, Alias = "intake" });
            string theme = TorveNor.ServiceLayer.Services.Theme.ThemeService.DEFAULT_THEME_NAME; // its stylesheet made already (no view engine here)
            // An empty stylesheet is written at ThemeData under the application root, named after
            // the theme. CreateDirectory does nothing if the folder already exists.
            Directory.CreateDirectory(Path.Combine(HttpRuntime.AppDomainAppPath, "ThemeData"));
            File.WriteAllText(Path.Combine(HttpRuntime.AppDomainAppPath, "ThemeData", theme + ".css"), "");
            // The theme comes in through the query string of this request.
            ActionController controller = Controller("theme=" + theme);
            ViewIntegrationDetailsModel model = (ViewIntegrationDetailsModel)((ViewResult)controller.ViewIntegrationDetails(registration.ComponentRegistrationId, null)).Model;
            Assert.Equal("intake", model.Alias);
            Assert.Equal("s1", Assert.Single(model.StepInfos).StepId);
            // The post URL ends with the public folder's full path followed by the flow's name.
            Assert.EndsWith("/PostDataToFlow/" + FolderService.Instance.GetByID(session, SystemFolder.PublicFolder.ToString()).FullPath + "/Intake", model.PostToFlowUrl);
        }

        [Fact]
        public void RestDescriptionOfAFlowGivesItsJsonBodyAndGetUrl()
        {
            // The flow takes one int input, Count, so the described body and URL give it the int
            // default 0.
            var registration = new TorveNor.ServiceLayer.Services.ConfigurationStorage.ElementRegistration { EntityName = "Count", ElementAttribute = new[] { TorveNor.ServiceLayer.Services.ConfigurationStorage.ElementType.DecisionFlow },
                InputData = new[] { new TorveNor.Design.Flow.Mapping.DataDescription(typeof(int), "Count") } };
            new ORM<TorveNor.ServiceLayer.Services.ConfigurationStorage.ElementRegistration>().Store(registration);
            PartialViewResult result = (PartialViewResult)Controller().DescribeRuleOrFlow(new ViewIntegrationDetailsModel { EntityId = registration.ComponentRegistrationId, ElementType = TorveNor.ServiceLayer.Services.ConfigurationStorage.ElementType.DecisionFlow,
                ServiceApiDisplayType = ZalvoVia.Mvc.Host.Models.DisplayType.REST, SelectedRestData = RestDataOption.JSON, Credential = Credential.UserId, UserID = "u", Password = "p", ReferBy = ReferBy.Id });
            DescribeRuleORFlowModel model = (DescribeRuleORFlowModel)result.Model;
            // The JSON body holds the input as a string, 0, next to the user id from the
            // credentials.
            Assert.Contains("\"Count\":\"0\"", model.InputString);
            Assert.Contains("\"userid\":\"u\"", model.InputString);
            // The GET URL lists the flow id, the API action, the credentials, JSON output and then
            // each input.
            Assert.EndsWith("/?DecisionFlowId=" + registration.ComponentRegistrationId + "&Action=api&userid=u&password=p&outputtype=JSON&Count=0", model.GetUrl);
            // The parameter types are shown by their short CLR names, so int appears as Int32.
            Assert.Equal("Int32", model.ParametersAndTypes["Count"]);
        }

        [Fact]
        public void GeneratedUrlsNameTheFlowOrFolderAndTheDisplay()
        {
            string flowUrl = (string)Controller().GenerateRunFlowUrl(new CopyUrlModel { ReferBy = ReferBy.Id, EntityId = "f1", ElementType = TorveNor.ServiceLayer.Services.ConfigurationStorage.ElementType.DecisionFlow,
                Credential = Credential.Guest, UrlDisplayType = UrlDisplayType.HTML, AutoRestartOnComplete = true }).Data;
            // A guest HTML link to the flow. It is built on the default instance name and ends
            // with the display options and AutoRestart=True.
            Assert.Equal("http://localhost/" + Settings.GetSettings().DefaultInstanceName + "/H/?DecisionFlowId=f1&Guest=true&ForceFormat=true&Location=Maximized&Chrome=Hidden&AutoRestart=True", flowUrl);
            string folderUrl = (string)Controller().GenerateFolderUrl(new CopyUrlModel { ReferBy = ReferBy.Path, EntityId = SystemFolder.PublicFolder.ToString(), IsFolder = true, EmbedType = "Website" }).Data;
            // A folder referred to by path becomes an embed tag. The path has a slash added at the
            // end and is URL-encoded into the FolderPath parameter.
            Assert.Equal("<embed src=\"http://localhost/" + Settings.GetSettings().DefaultInstanceName + "/?FolderPath=" + HttpUtility.UrlEncode(FolderService.Instance.GetByID(session, SystemFolder.PublicFolder.ToString()).FullPath + "/") + "&Chrome=Visible\" style=\"height:100%; width:100%;\"></embed>", folderUrl);
        }

        [Fact]
        public void ServiceDescriptionsNameTheEndpointAndTheDataTypesProperties()
        {
            // The service name alone gives its one BasicHttpBinding endpoint.
            Assert.Equal(new[] { "BasicHttpBinding_IAccountService" }, ((DescribeServiceModel)((PartialViewResult)Controller().DescribeService("AccountService", null)).Model).Endpoints);
            // Describing the Address type lists the data types it uses, and the Address entry
            // among them names City as one of its properties.
            var types = ((DisplayServiceDataTypePropertiesModel)((PartialViewResult)Controller().DisplayServiceDataTypeProperties(typeof(TorveNor.ServiceLayer.Services.Organization.Address).FullName)).Model).UsedDataTypes;
            Assert.Contains("City", types.Single(t => t.TypeName == typeof(TorveNor.ServiceLayer.Services.Organization.Address).FullName).PropertyNames);
        }

        [Fact]
        public void WcfServiceDescriptionReadsTheEndpointsFromTheHostedServicesWsdl()
        {
            var model = (DescribeServiceModel)((PartialViewResult)Controller().DescribeService("AccountService", null, ZalvoVia.Mvc.Host.Models.DisplayType.WCF)).Model;
            // Called directly, LoadServiceInformation fills Endpoints from the hosted service's
            // WSDL.
            model.LoadServiceInformation();
            Assert.Equal(new[] { "BasicHttpBinding_IAccountService" }, model.Endpoints);
        }

        [Fact]
        public void UploadedFileGoesToTheFileActionsHandler()
        {
            StoreAction("Folder|Manage|Attach", false, typeof(Pick).FullName);
            // The file name arrives as qqfile in the upload request's query string.
            Controller("qqfile=a.txt").UploadFile("Folder|Manage|Attach");
            // The contents come from the data URL. The name given to the earlier controller can
            // reach this one only through state they share, such as the browser session both use,
            // so Pick receives a FileData that combines the two.
            Controller().ProcessFileAction("e1", "Folder|Manage|Attach", "data:text/plain;base64,QUJD");
            Assert.Equal(("a.txt", "ABC"), (((TorveNor.Data.DataTypes.FileData)Pick.Answer).FileName, System.Text.Encoding.ASCII.GetString(((TorveNor.Data.DataTypes.FileData)Pick.Answer).Contents)));
        }

        public class Download : IDownloadFileActionHandler
        {
            public TorveNor.ServiceLayer.Services.FileReference.FileReference GetFileReference(AbstractUserContext userContext, BaseActionType action, EntityAction entity)
            {
                // A reference is returned only for the entity id ref; every other id gets null.
                return entity.EntityId == "ref" ? new ORM<TorveNor.ServiceLayer.Services.FileReference.FileReference>().Fetch("download-ref") : null;
            }
            /// <summary>
            /// Gives a one-byte file named after the entity id, which the controller serves when no
            /// file reference is returned.
            /// </summary>
            public TorveNor.Data.DataTypes.FileData GetFile(AbstractUserContext userContext, BaseActionType action, EntityAction entity) { return new TorveNor.Data.DataTypes.FileData(entity.EntityId + ".txt", new byte[] { 1 }); }
        }

        [Fact]
        public void DownloadActionsServeTheFileReferenceOrTheHandlersFiles()
        {
            StoreAction("Folder|Manage|Download", false, typeof(Download).FullName);
            // The cast to byte makes the 120000 bytes cycle from 0 to 255, and the whole array is
            // compared on the way back.
            byte[] contents = Enumerable.Range(0, 120000).Select(i => (byte)i).ToArray();
            new ORM<TorveNor.ServiceLayer.Services.FileReference.FileReference>().Store(new TorveNor.ServiceLayer.Services.FileReference.FileReference { Id = "download-ref", FileName = "big.bin", Size = contents.Length, Contents = contents, IsComplete = true });
            FileContentResult file = Controller().ProcessDownloadFileAction("Folder|Manage|Download", "ref");
            Assert.Equal("big.bin", file.FileDownloadName);
            Assert.Equal(contents, file.FileContents);
            Assert.Equal("e1.txt", Controller().ProcessDownloadFileAction("Folder|Manage|Download", "e1").FileDownloadName);
            // The posted action id is URL-encoded and names two entities. The zip is named after
            // the action's Name, Download, and holds one file for each entity, in the order given.
            FileContentResult zip = Controller().ProcessMultipleDownloadFileAction(new FormCollection { { "actionUniqueId", "Folder%7CManage%7CDownload" }, { "entities", "[{\"EntityId\":\"a\"},{\"EntityId\":\"b\"}]" } });
            Assert.Equal("Download.zip", zip.FileDownloadName);
            Assert.Equal(new[] { "a.txt", "b.txt" }, new System.IO.Compression.ZipArchive(new MemoryStream(zip.FileContents)).Entries.Select(e => e.FullName));
        }

        [Fact]
        public void ContactEditorOpensOnTheSavedAddress()
        {
            ActionController controller = Controller();
            // The same controller instance saves the address and then opens the editor that shows
            // it.
            controller.SaveAddressInTempData(new TorveNor.ServiceLayer.Services.Organization.Address { City = "Oslo" });
            ContextProviderNodeModel grid = (ContextProviderNodeModel)((PartialViewResult)controller.OpenEditorWithValues("Address", "done")).Model;
            Assert.Equal("Oslo", grid.ContextProviderNode.Children.Single(c => c.Node.Name == "City").Value.OutputValue);
        }

        [Fact]
        public void ApprovalLevelEditorShowsTheLevelsSettings()
        {
            var chain = new TorveNor.ServiceLayer.Services.Approvals.ApprovalChain { Levels = new[] { new TorveNor.ServiceLayer.Services.Approvals.ApprovalData(), new TorveNor.ServiceLayer.Services.Approvals.ApprovalData() } };
            string contextId = ZalvoVia.Mvc.Host.Models.PropertyGrid.DynamicObjectContextProvider.RegisterDynamicObjectContext(chain, "");
            // The level index 1 arrives as a string and picks the second of the two levels.
            PartialViewResult result = (PartialViewResult)Controller().GetApprovalAdvancedPopupView(contextId, "1", "done");
            Assert.Equal("~/Views/Action/PropertyGrid/PropertyGridView.cshtml", result.ViewName);
            Assert.NotEmpty(((ContextProviderNodeModel)result.Model).ContextProviderNode.Children);
        }
            [Fact]
        public void DataGridRowEditorShowsTheChosenRowsSelectedColumns()
        {
            // The rows are counted from zero, and the middle one is null.
            string contextId = ZalvoVia.Mvc.Host.Models.PropertyGrid.DynamicObjectContextProvider.RegisterDynamicObjectContext(new object[] {
                new TorveNor.ServiceLayer.Services.Organization.Address { City = "Oslo" }, null, new TorveNor.ServiceLayer.Services.Organization.Address { City = "Bergen" } }, "");
            // CurrentRowId 2 picks the third row, Bergen. With only City selected, the row editor
            // shows exactly one child.
            PartialViewResult result = (PartialViewResult)Controller().EditDataGridWithValues(new DynamicGridEditorModel { ContextIDForFormData = contextId, CurrentRowId = "2", SelectedColumns = new[] { "City" } });
            Assert.Equal("~/Areas/HtmlPage/Views/Page/_EditRow.cshtml", result.ViewName);
            DynamicGridRowEditorModel row = (DynamicGridRowEditorModel)result.Model;
            Assert.True(row.IsEdit);
            Assert.Equal("Bergen", Assert.Single(row.ContextProviderNode.ContextProviderNode.Children).Value.OutputValue);
        }

        [Fact]
        public void TextArrayAndListEditorsSetTheValuesList()
        {
            StoredReport report = Tests.Report.ReportViewServiceTests.StoreOrdersReport(Guid.NewGuid().ToString());
            ReportViewContext view = new ReportViewServiceClient().BuildReportViewInfo(session, report.ReportId, null, null, null, new ReportViewConfiguration(), 0, ReportTextOutputType.Grid);
            ContextProviderNodeModel grid = (ContextProviderNodeModel)((PartialViewResult)Controller().ShowfiltersRTE(view.ContextId, "r1", "true", "done")).Model;
            // The text area value is split at the newline into the two Sorts entries.
            Controller().SetTextArrayValue(grid.EditingContextID, "Sorts", "Region\nItem");
            Assert.Equal(new[] { "Region", "Item" }, (string[])ContextProviderService.Instance.GetValue(session, grid.EditingContextID, new[] { "Sorts" }));
            // RemoveGroupNameFromList with a null name leaves the Sorts list empty.
            Controller().RemoveGroupNameFromList(grid.EditingContextID, "Sorts", null);
            Assert.Empty((string[])ContextProviderService.Instance.GetValue(session, grid.EditingContextID, new[] { "Sorts" }));
        }
            [Fact]
        public void GridEditorAddsAListItemAndOpensAnExistingOne()
        {
            var chain = new TorveNor.ServiceLayer.Services.Approvals.ApprovalChain { Levels = new[] { new TorveNor.ServiceLayer.Services.Approvals.ApprovalData { HowManyApprovers = TorveNor.ServiceLayer.Services.Approvals.HowManyApprovers.Any } } };
            // The provider is built over the chain instance, so adding a level grows chain.Levels
            // itself.
            string editorId = ZalvoVia.Mvc.Host.Models.PropertyGrid.DynamicObjectContextProvider.RegisterProviderContext(new ReflectionContextProvider(chain));
            // Adding to Levels makes the one-level array two levels long and opens an editor with
            // a context id of its own.
            PartialViewResult added = (PartialViewResult)Controller().AddValueAndOpenEditor(editorId, "Levels", null, "levels", "done");
            Assert.Equal(2, chain.Levels.Length);
            Assert.NotEqual(editorId, ((ContextProviderNodeModel)added.Model).EditingContextID);
            // Editing index 0 opens the first level, which still shows the HowManyApprovers value
            // it was created with.
            ContextProviderNodeModel first = (ContextProviderNodeModel)((PartialViewResult)Controller().EditValueAndOpenEditor(editorId, "Levels", 0, "done")).Model;
            Assert.Equal(TorveNor.ServiceLayer.Services.Approvals.HowManyApprovers.Any, first.ContextProviderNode.Children.Single(c => c.Node.Name == "HowManyApprovers").Value.OutputValue);
        }
    }
}
