/*
 * Serves the portal's common actions as one WCF service instance. Its work covers listing global
 * actions, running entity actions with the user's answer, deleting entities, searching
 * configurations and entities, and downloading files. Most answer-taking methods funnel into
 * RunOnEntities. RunOnEntities looks each action up by unique name through FolderService and runs
 * a fresh instance of the handler class that action names, passing the answer as a plain object.
 * Single-entity methods first wrap their ids with One, and download methods find their handler
 * through GetDownloadHandler. Methods that check the user context do so before touching data;
 * those that only delegate pass the context on to FolderService.
 */
using System;
using System.Linq;
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities;

namespace TorveNor.ServiceLayer.Actions.Common
{
    /// <summary>The actions offered everywhere in the portal, kept through the ORM (table global_action).</summary>
    [AutoRegisterService("CommonActionService", typeof(ICommonActionService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class CommonActionService : ICommonActionService
    {
        /// <summary>
        /// This is a shared instance other server code can call directly, the way this class uses
        /// FolderService.Instance and AccountService.Instance.
        /// </summary>
        public static readonly CommonActionService Instance = new CommonActionService();

        /// <summary>The global actions of the given kinds (EntityActionType.All: every kind).</summary>
        [RegisterUser]
        public ActionHeader[] GetGlobalActionHeaders(AbstractUserContext userContext, EntityActionType[] actionTypes)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // A null array or one holding All selects every kind; an empty array selects none.
            bool all = actionTypes == null || actionTypes.Contains(EntityActionType.All);
            // Kinds are filtered in memory after the fetch, the result is sorted by category then
            // name, and HT is always set empty.
            return new ORM<GlobalAction>().Fetch(false, true).Where(a => all || actionTypes.Contains(a.ActionType)).OrderBy(a => a.Category).ThenBy(a => a.Name)
                .Select(a => new ActionHeader() { ActionUniqueName = a.ActionUniqueName, Name = a.Name, Category = a.Category, HT = "" }).ToArray();
        }

        /// <summary>
        /// Runs, on each entity, the action it offers under the given unique name, through the action's server handler,
        /// with the user's answer; an action the entity does not offer (or without a server handler) fails.
        /// </summary>
        private void RunOnEntities(AbstractUserContext userContext, EntityAction[] entities, object answer)
        {
            // The check runs once before the loop, even when entities is null or empty.
            AccountService.Instance.CheckUserContext(userContext);
            foreach (EntityAction entity in entities ?? new EntityAction[0])
            {
                // The action is looked up again for each entity, so one batch may name different
                // actions.
                BaseActionType action = FolderService.Instance.GetActionByUniqueName(userContext, entity.ActionUniqueName);
                if (action == null || action.ServerActionHandler == null)
                    throw new InvalidOperationException(string.Format("Action {0} cannot run on the server", entity.ActionUniqueName));
                // Each entity gets a new handler instance, but all of them receive the same answer
                // object. An exception stops the loop, and handlers already run for earlier
                // entities are not undone here.
                TypeUtilities.InstantiateFromString<IServerActionHandler>(action.ServerActionHandler.ClassName).Run(userContext, action, entity, answer);
            }
        }

        /// <summary>
        /// Confirm actions carry no answer, so their handlers receive null.
        /// </summary>
        [RegisterUser]
        public void ProcessMultiConfirmAction(AbstractUserContext userContext, EntityAction[] entities) { RunOnEntities(userContext, entities, null); }

        /// <summary>
        /// Approve and reject follow the same path: which one happens depends only on the handler
        /// class the action names, and the notes string is the answer.
        /// </summary>
        [RegisterUser]
        public void ProcessMultiApproveAction(AbstractUserContext userContext, EntityAction[] entities, string notes) { RunOnEntities(userContext, entities, notes); }

        [RegisterUser]
        public void ProcessMultiRejectAction(AbstractUserContext userContext, EntityAction[] entities, string notes) { RunOnEntities(userContext, entities, notes); }

        [RegisterUser]
        public void ProcessMultiConfirmGoToFolderAction(AbstractUserContext userContext, EntityAction[] entities) { RunOnEntities(userContext, entities, null); }

        /// <summary>
        /// The int reaches the handler boxed, as an object.
        /// </summary>
        [RegisterUser]
        public void ProcessMultiIntAction(AbstractUserContext userContext, EntityAction[] entities, int answer) { RunOnEntities(userContext, entities, answer); }

        /// <summary>Deletes each entity from its type's table, and its header row; a Report element also its stored report.</summary>
        [RegisterUser]
        public void DeleteMultiEntityAction(AbstractUserContext userContext, EntityAction[] entities)
        {
            AccountService.Instance.CheckUserContext(userContext);
            foreach (EntityAction entity in entities ?? new EntityAction[0])
            {
                // The table is chosen by the type name the caller sends with each entity, and the
                // same EntityId is used as the key in all three deletes.
                Type type = TypeUtilities.FindTypeByFullName(entity.EntityTypeName);
                // The registration is fetched before anything is deleted, because afterwards its
                // row, and with it its ElementType, is gone.
                TorveNor.ServiceLayer.Services.ConfigurationStorage.ElementRegistration element = type == typeof(TorveNor.ServiceLayer.Services.ConfigurationStorage.ElementRegistration)
                    ? new ORM<TorveNor.ServiceLayer.Services.ConfigurationStorage.ElementRegistration>().Fetch(entity.EntityId) : null;
                new DynamicORM().Delete(type, entity.EntityId);
                new DynamicORM().Delete(typeof(EntityHeaderData), entity.EntityId);
                // Only Report registrations have a stored report, and it is kept under the
                // registration's own id.
                if (element != null && element.ElementType == TorveNor.ServiceLayer.Services.ConfigurationStorage.ElementType.Report)
                    new DynamicORM().Delete(typeof(TorveNor.Design.Report.StoredReport), entity.EntityId);
            }
        }

        /// <summary>
        /// The flow an action's instruction names goes on where it stands: the entity's action of that unique name (an
        /// assignment's form action among them) must carry a flow instruction.
        /// </summary>
        [RegisterUser]
        public TorveNor.Design.Flow.Service.Execution.FlowExecutionStateInstruction ProcessRunFlowFromInstructionAction(AbstractUserContext userContext, string actionUniqueName, string entityId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // If the folder lookup finds nothing, the entity's primary assignment actions are
            // searched for the same unique name; entityId is used only in this fallback.
            BaseActionType action = FolderService.Instance.GetActionByUniqueName(userContext, actionUniqueName)
                ?? TorveNor.ServiceLayer.Services.Assignments.AssignmentService.Instance.GetPrimaryAssignmentActions(userContext, entityId).FirstOrDefault(a => a.ActionUniqueName == actionUniqueName);
            TorveNor.Design.Flow.Service.Execution.RunFlowWithFormAction flowAction = action as TorveNor.Design.Flow.Service.Execution.RunFlowWithFormAction;
            // Any other action type, or a flow action whose Intruction is null, is refused.
            if (flowAction == null || flowAction.Intruction == null)
                throw new InvalidOperationException(string.Format("Action {0} runs no flow", actionUniqueName));
            // This returns the current instruction of the already tracked flow; it starts no new
            // run.
            return TorveNor.Design.Flow.Service.Execution.FlowEngine.GetCurrentInstruction(flowAction.Intruction.FlowTrackingId);
        }

        /// <summary>
        /// Only the unique name and the entity id are set; other EntityAction members keep their
        /// defaults, so handlers reached this way see a null EntityTypeName.
        /// </summary>
        private static EntityAction[] One(string actionUniqueName, string entityId)
        {
            return new[] { new EntityAction() { ActionUniqueName = actionUniqueName, EntityId = entityId } };
        }

        /// <summary>The stored configurations of the element types whose name holds the text, as entity headers.</summary>
        [RegisterUser]
        public EntityHeaderData[] SearchConfigurations(AbstractUserContext userContext, string searchString, TorveNor.ServiceLayer.Services.ConfigurationStorage.ElementType[] elementTypes)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // The name filter runs in the query, with null text sent as empty; element types are
            // filtered afterwards in memory.
            return new ORM<TorveNor.ServiceLayer.Services.ConfigurationStorage.ElementRegistration>().Fetch(new WhereCondition[] { new FieldWhereCondition("entity_name", QueryMatchType.Contains, searchString ?? "") }, false, true)
                .Where(r => elementTypes.Contains(r.ElementType)).OrderBy(r => r.EntityName)
                .Select(r => new EntityHeaderData() { Id = r.ComponentRegistrationId, EntityName = r.EntityName, FolderID = r.EntityFolderID, TypeName = typeof(TorveNor.ServiceLayer.Services.ConfigurationStorage.ElementRegistration).FullName }).ToArray();
        }

        [RegisterUser]
        public EntityHeaderData[] SearchEntities(AbstractUserContext userContext, string textToSearch, EntityTypeInfo[] entityTypes, bool excludeHidden, bool searchDescription, DateTime? olderThan, DateTime? newerThan, bool createdByMe, bool lastUpdatedByMe, DateTime? updatedWithinDays, DateTime? notUpdatedWithinDays, string[] tags, string rootFolderId, FolderSearchType? folderSearchType)
        {
            // All filters are forwarded unchanged for FolderService to apply.
            return FolderService.Instance.SearchEntities(userContext, textToSearch, entityTypes, excludeHidden, searchDescription, olderThan, newerThan, createdByMe, lastUpdatedByMe, updatedWithinDays, notUpdatedWithinDays, tags, rootFolderId, folderSearchType);
        }

        /// <summary>
        /// Picked groups and accounts are answers like any other: the arrays reach the handler
        /// untouched.
        /// </summary>
        [RegisterUser]
        public void PickGroups(AbstractUserContext userContext, string actionUniqueName, string entityId, TorveNor.ServiceLayer.Services.Accounts.Group[] groups) { RunOnEntities(userContext, One(actionUniqueName, entityId), groups); }

        [RegisterUser]
        public void MultiPickGroups(AbstractUserContext userContext, EntityAction[] entities, TorveNor.ServiceLayer.Services.Accounts.Group[] groups) { RunOnEntities(userContext, entities, groups); }

        [RegisterUser]
        public void PickAccounts(AbstractUserContext userContext, string actionUniqueName, string entityId, Account[] accounts) { RunOnEntities(userContext, One(actionUniqueName, entityId), accounts); }

        /// <summary>At most maxCount of the folder's configurations of the element types.</summary>
        [RegisterUser]
        public EntitySearchReturn GetElementRegistrationEntitiesForFolder(AbstractUserContext userContext, string folderId, EntityTypeInfo[] entityTypes, TorveNor.ServiceLayer.Services.ConfigurationStorage.ElementType[] elementTypes, int maxCount)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // The folder is matched in the query and element types in memory, then Take runs. So
            // maxCount counts only matching rows, in fetch order, and zero or less gives an empty
            // list.
            return new EntitySearchReturn() { EntityIdentifiers = new ORM<TorveNor.ServiceLayer.Services.ConfigurationStorage.ElementRegistration>().Fetch(new WhereCondition[] { new FieldWhereCondition("entity_folder_id", QueryMatchType.Equals, folderId) }, false, true)
                .Where(r => elementTypes.Contains(r.ElementType)).Take(maxCount).Select(r => new EntityIdentifier() { Id = r.ComponentRegistrationId, Name = r.EntityName }).ToArray() };
        }

        /// <summary>At most maxCount of the folder's entities of the types.</summary>
        [RegisterUser]
        public EntitySearchReturn GetEntitiesForFolder(AbstractUserContext userContext, string folderId, EntityTypeInfo[] entityTypes, int maxCount)
        {
            // No extra filter is passed (null), and the same Take rule applies: maxCount 3 returns
            // the first three entities FolderService yields.
            return new EntitySearchReturn() { EntityIdentifiers = FolderService.Instance.GetEntitiesWithFilters(userContext, entityTypes, folderId, null)
                .Take(maxCount).Select(e => new EntityIdentifier() { Id = e.Id, Name = e.EntityName }).ToArray() };
        }

        /// <summary>
        /// The chosen entity's id is the handler's answer.
        /// </summary>
        [RegisterUser]
        public void SelectEntityAction(AbstractUserContext userContext, string actionUniqueName, string entityId, string selectedEntityId) { RunOnEntities(userContext, One(actionUniqueName, entityId), selectedEntityId); }

        [RegisterUser]
        public void ProcessMultiTitleAndDescriptionAction(AbstractUserContext userContext, EntityAction[] entities, TitleAndDescription titleAndDescription) { RunOnEntities(userContext, entities, titleAndDescription); }

        [RegisterUser]
        public void ProcessDateTimeAction(AbstractUserContext userContext, string actionUniqueName, string entityId, DateTime value) { RunOnEntities(userContext, One(actionUniqueName, entityId), value); }

        [RegisterUser]
        public void ProcessMultiTextAction(AbstractUserContext userContext, EntityAction[] entities, string answer) { RunOnEntities(userContext, entities, answer); }

        /// <summary>
        /// The uploaded file goes to the handler whole, as the answer.
        /// </summary>
        [RegisterUser]
        public void ProcessFileAction(AbstractUserContext userContext, string actionUniqueName, string entityId, TorveNor.Data.DataTypes.FileData file) { RunOnEntities(userContext, One(actionUniqueName, entityId), file); }

        [RegisterUser]
        public void ProcessTitleDescriptionAndFileAction(AbstractUserContext userContext, string actionUniqueName, string entityId, TorveNor.ServiceLayer.Services.Document.TitleDescriptionAndFile answer) { RunOnEntities(userContext, One(actionUniqueName, entityId), answer); }

        [RegisterUser]
        public void ProcessMultiTitleDescriptionAndFileAction(AbstractUserContext userContext, EntityAction[] entities, TorveNor.ServiceLayer.Services.Document.TitleDescriptionAndFile answer) { RunOnEntities(userContext, entities, answer); }

        /// <summary>The server handler of the download action of the unique name; an action without one fails.</summary>
        private IDownloadFileActionHandler GetDownloadHandler(AbstractUserContext userContext, string actionUniqueName, out BaseActionType action)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // The action goes back through the out parameter so callers can hand it to the handler
            // and name a zip after it.
            action = FolderService.Instance.GetActionByUniqueName(userContext, actionUniqueName);
            // The handler is created as object and tested with as, so a class of another kind
            // gives null and the error below, not a cast failure.
            IDownloadFileActionHandler handler = action == null || action.ServerActionHandler == null ? null : TypeUtilities.InstantiateFromString<object>(action.ServerActionHandler.ClassName) as IDownloadFileActionHandler;
            if (handler == null)
                throw new InvalidOperationException(string.Format("Action {0} downloads no file", actionUniqueName));
            return handler;
        }

        [RegisterUser]
        public TorveNor.ServiceLayer.Services.FileReference.FileReference ProcessDownloadFileActionForFileReference(AbstractUserContext userContext, string actionUniqueName, string entityId)
        {
            BaseActionType action;
            // One builds the EntityAction the handler expects, and only its single element is
            // used.
            return GetDownloadHandler(userContext, actionUniqueName, out action).GetFileReference(userContext, action, One(actionUniqueName, entityId)[0]);
        }

        [RegisterUser]
        public TorveNor.Data.DataTypes.FileData ProcessDownloadFileAction(AbstractUserContext userContext, string actionUniqueName, string entityId)
        {
            BaseActionType action;
            return GetDownloadHandler(userContext, actionUniqueName, out action).GetFile(userContext, action, One(actionUniqueName, entityId)[0]);
        }

        /// <summary>The entities' files in one zip archive, each under its own name.</summary>
        [RegisterUser]
        public TorveNor.Data.DataTypes.FileData ProcessDownloadFileMultipleAction(AbstractUserContext userContext, string actionUniqueName, EntityAction[] entities)
        {
            BaseActionType action;
            IDownloadFileActionHandler handler = GetDownloadHandler(userContext, actionUniqueName, out action);
            // leaveOpen is true so the stream stays usable after the archive is disposed.
            System.IO.MemoryStream zip = new System.IO.MemoryStream();
            // The archive must be disposed before ToArray below, since disposing writes the zip's
            // central directory; bytes read inside the using would be incomplete.
            using (System.IO.Compression.ZipArchive archive = new System.IO.Compression.ZipArchive(zip, System.IO.Compression.ZipArchiveMode.Create, true))
                foreach (EntityAction entity in entities ?? new EntityAction[0])
                {
                    TorveNor.Data.DataTypes.FileData file = handler.GetFile(userContext, action, entity);
                    // Entities whose handler returns no file are left out of the archive.
                    if (file == null) continue;
                    using (System.IO.Stream entry = archive.CreateEntry(file.FileName).Open())
                        entry.Write(file.Contents ?? new byte[0], 0, (file.Contents ?? new byte[0]).Length);
                }
            // The zip is named after the action, e.g. an action named Export gives Export.zip; an
            // empty entity list gives an archive with no entries.
            return new TorveNor.Data.DataTypes.FileData(action.Name + ".zip", zip.ToArray());
        }

        [RegisterUser]
        public void MultiPickFolder(AbstractUserContext userContext, EntityAction[] entities, string folderId) { RunOnEntities(userContext, entities, folderId); }

        /// <summary>The headers of the actions the user may run on the entity.</summary>
        [RegisterUser]
        public ActionHeader[] GetActionHeadersForAnyEntity(AbstractUserContext userContext, EntityActionType[] types, string entityTypeName, string entityId)
        {
            // FolderService picks the actions and receives the user context; ToArray<ActionHeader>
            // returns them as a plain header array.
            return FolderService.Instance.GetActionsForAnyEntity(userContext, types, entityTypeName, entityId).ToArray<ActionHeader>();
        }
    }
}
