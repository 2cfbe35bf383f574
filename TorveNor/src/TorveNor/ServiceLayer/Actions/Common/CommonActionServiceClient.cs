/*
 * Client side of the common action service. Each method forwards its arguments unchanged through
 * ServiceClient's Call to ICommonActionService and returns the result, adding no logic of its own.
 * The notes below say what the service does with those arguments, so callers know what to send.
 */
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Actions.Common
{
    public class CommonActionServiceClient : ServiceClient<ICommonActionService>
    {
        /// <summary>
        /// A null array, or one holding EntityActionType.All, lists every global action, sorted by
        /// category then name.
        /// </summary>
        public ActionHeader[] GetGlobalActionHeaders(AbstractUserContext userContext, EntityActionType[] actionTypes) { return Call(s => s.GetGlobalActionHeaders(userContext, actionTypes)); }
        /// <summary>
        /// Runs each entity's confirm action with no answer. An action without a server handler
        /// fails the call at that entity, after earlier entities have already run.
        /// </summary>
        public void ProcessMultiConfirmAction(AbstractUserContext userContext, EntityAction[] entities) { Call(s => s.ProcessMultiConfirmAction(userContext, entities)); }
        /// <summary>
        /// The notes string is the answer; approve and reject differ only in the handler class
        /// their actions name.
        /// </summary>
        public void ProcessMultiApproveAction(AbstractUserContext userContext, EntityAction[] entities, string notes) { Call(s => s.ProcessMultiApproveAction(userContext, entities, notes)); }
        public void ProcessMultiRejectAction(AbstractUserContext userContext, EntityAction[] entities, string notes) { Call(s => s.ProcessMultiRejectAction(userContext, entities, notes)); }
        public void ProcessMultiConfirmGoToFolderAction(AbstractUserContext userContext, EntityAction[] entities) { Call(s => s.ProcessMultiConfirmGoToFolderAction(userContext, entities)); }
        /// <summary>
        /// Each entity's own EntityTypeName chooses the table, so callers must send it; its header
        /// row and any stored report share its id.
        /// </summary>
        public void DeleteMultiEntityAction(AbstractUserContext userContext, EntityAction[] entities) { Call(s => s.DeleteMultiEntityAction(userContext, entities)); }
        public void ProcessMultiIntAction(AbstractUserContext userContext, EntityAction[] entities, int answer) { Call(s => s.ProcessMultiIntAction(userContext, entities, answer)); }
        /// <summary>
        /// entityId matters only when the unique name is not among the folder's actions; the
        /// service then searches that entity's primary assignment actions.
        /// </summary>
        public TorveNor.Design.Flow.Service.Execution.FlowExecutionStateInstruction ProcessRunFlowFromInstructionAction(AbstractUserContext userContext, string actionUniqueName, string entityId) { return Call(s => s.ProcessRunFlowFromInstructionAction(userContext, actionUniqueName, entityId)); }
        /// <summary>
        /// searchString is matched against entity names; the result holds element registrations of
        /// the listed types, ordered by name.
        /// </summary>
        public TorveNor.Data.ORMapper.EntityHeaderData[] SearchConfigurations(AbstractUserContext userContext, string searchString, TorveNor.ServiceLayer.Services.ConfigurationStorage.ElementType[] elementTypes) { return Call(s => s.SearchConfigurations(userContext, searchString, elementTypes)); }
        /// <summary>
        /// Every filter goes on to the folder service unchanged.
        /// </summary>
        public TorveNor.Data.ORMapper.EntityHeaderData[] SearchEntities(AbstractUserContext userContext, string textToSearch, EntityTypeInfo[] entityTypes, bool excludeHidden, bool searchDescription, System.DateTime? olderThan, System.DateTime? newerThan, bool createdByMe, bool lastUpdatedByMe, System.DateTime? updatedWithinDays, System.DateTime? notUpdatedWithinDays, string[] tags, string rootFolderId, FolderSearchType? folderSearchType) { return Call(s => s.SearchEntities(userContext, textToSearch, entityTypes, excludeHidden, searchDescription, olderThan, newerThan, createdByMe, lastUpdatedByMe, updatedWithinDays, notUpdatedWithinDays, tags, rootFolderId, folderSearchType)); }
        /// <summary>
        /// Single-entity methods such as this pair the action name with entityId and run the
        /// action's handler with the given answer.
        /// </summary>
        public void PickGroups(AbstractUserContext userContext, string actionUniqueName, string entityId, TorveNor.ServiceLayer.Services.Accounts.Group[] groups) { Call(s => s.PickGroups(userContext, actionUniqueName, entityId, groups)); }
        public void MultiPickGroups(AbstractUserContext userContext, EntityAction[] entities, TorveNor.ServiceLayer.Services.Accounts.Group[] groups) { Call(s => s.MultiPickGroups(userContext, entities, groups)); }
        public void PickAccounts(AbstractUserContext userContext, string actionUniqueName, string entityId, TorveNor.ServiceLayer.Services.Accounts.Account[] accounts) { Call(s => s.PickAccounts(userContext, actionUniqueName, entityId, accounts)); }
        /// <summary>
        /// maxCount caps the result after filtering by element type; zero or less returns nothing.
        /// </summary>
        public EntitySearchReturn GetElementRegistrationEntitiesForFolder(AbstractUserContext userContext, string folderId, EntityTypeInfo[] entityTypes, TorveNor.ServiceLayer.Services.ConfigurationStorage.ElementType[] elementTypes, int maxCount) { return Call(s => s.GetElementRegistrationEntitiesForFolder(userContext, folderId, entityTypes, elementTypes, maxCount)); }
        public EntitySearchReturn GetEntitiesForFolder(AbstractUserContext userContext, string folderId, EntityTypeInfo[] entityTypes, int maxCount) { return Call(s => s.GetEntitiesForFolder(userContext, folderId, entityTypes, maxCount)); }
        /// <summary>
        /// selectedEntityId reaches the handler as its answer.
        /// </summary>
        public void SelectEntityAction(AbstractUserContext userContext, string actionUniqueName, string entityId, string selectedEntityId) { Call(s => s.SelectEntityAction(userContext, actionUniqueName, entityId, selectedEntityId)); }
        public void ProcessMultiTitleAndDescriptionAction(AbstractUserContext userContext, EntityAction[] entities, TitleAndDescription titleAndDescription) { Call(s => s.ProcessMultiTitleAndDescriptionAction(userContext, entities, titleAndDescription)); }
        public void ProcessDateTimeAction(AbstractUserContext userContext, string actionUniqueName, string entityId, System.DateTime value) { Call(s => s.ProcessDateTimeAction(userContext, actionUniqueName, entityId, value)); }
        public void ProcessMultiTextAction(AbstractUserContext userContext, EntityAction[] entities, string answer) { Call(s => s.ProcessMultiTextAction(userContext, entities, answer)); }
        public void ProcessFileAction(AbstractUserContext userContext, string actionUniqueName, string entityId, TorveNor.Data.DataTypes.FileData file) { Call(s => s.ProcessFileAction(userContext, actionUniqueName, entityId, file)); }
        public void ProcessTitleDescriptionAndFileAction(AbstractUserContext userContext, string actionUniqueName, string entityId, TorveNor.ServiceLayer.Services.Document.TitleDescriptionAndFile answer) { Call(s => s.ProcessTitleDescriptionAndFileAction(userContext, actionUniqueName, entityId, answer)); }
        public void ProcessMultiTitleDescriptionAndFileAction(AbstractUserContext userContext, EntityAction[] entities, TorveNor.ServiceLayer.Services.Document.TitleDescriptionAndFile answer) { Call(s => s.ProcessMultiTitleDescriptionAndFileAction(userContext, entities, answer)); }
        /// <summary>
        /// Downloads need an action whose handler can produce files; any other action makes the
        /// call fail.
        /// </summary>
        public TorveNor.ServiceLayer.Services.FileReference.FileReference ProcessDownloadFileActionForFileReference(AbstractUserContext userContext, string actionUniqueName, string entityId) { return Call(s => s.ProcessDownloadFileActionForFileReference(userContext, actionUniqueName, entityId)); }
        public TorveNor.Data.DataTypes.FileData ProcessDownloadFileAction(AbstractUserContext userContext, string actionUniqueName, string entityId) { return Call(s => s.ProcessDownloadFileAction(userContext, actionUniqueName, entityId)); }
        /// <summary>
        /// Returns one zip of every entity's file, named after the action; entities whose handler
        /// gives no file are left out.
        /// </summary>
        public TorveNor.Data.DataTypes.FileData ProcessDownloadFileMultipleAction(AbstractUserContext userContext, string actionUniqueName, EntityAction[] entities) { return Call(s => s.ProcessDownloadFileMultipleAction(userContext, actionUniqueName, entities)); }
        /// <summary>
        /// folderId is the answer for each entity.
        /// </summary>
        public void MultiPickFolder(AbstractUserContext userContext, EntityAction[] entities, string folderId) { Call(s => s.MultiPickFolder(userContext, entities, folderId)); }
        /// <summary>
        /// Lists the actions of the given kinds that the folder service offers on the given entity.
        /// </summary>
        public ActionHeader[] GetActionHeadersForAnyEntity(AbstractUserContext userContext, EntityActionType[] types, string entityTypeName, string entityId) { return Call(s => s.GetActionHeadersForAnyEntity(userContext, types, entityTypeName, entityId)); }
    }
}
