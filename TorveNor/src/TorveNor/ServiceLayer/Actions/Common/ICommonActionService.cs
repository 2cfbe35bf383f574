/*
 * Declares the WCF contract through which callers list and run the actions offered on entities,
 * search entities and configurations, and list what a folder holds. Single-entity operations name
 * the action by its unique name and the entity by its id. Operations whose names start with Multi,
 * and a few others, take an EntityAction array so that one call covers many entities. Every
 * operation takes the caller's AbstractUserContext as its first argument.
 */
using System.ServiceModel;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Actions.Common
{
    [ServiceContract]
    public interface ICommonActionService
    {
        /// <summary>
        /// Returns the headers of the actions that are not tied to one entity, limited to the given
        /// action types.
        /// </summary>
        [OperationContract] ActionHeader[] GetGlobalActionHeaders(AbstractUserContext userContext, EntityActionType[] actionTypes);
        [OperationContract] void ProcessMultiConfirmAction(AbstractUserContext userContext, EntityAction[] entities);
        /// <summary>
        /// Approve and reject carry one notes string, which is shared by every entity in the array.
        /// </summary>
        [OperationContract] void ProcessMultiApproveAction(AbstractUserContext userContext, EntityAction[] entities, string notes);
        [OperationContract] void ProcessMultiRejectAction(AbstractUserContext userContext, EntityAction[] entities, string notes);
        [OperationContract] void ProcessMultiConfirmGoToFolderAction(AbstractUserContext userContext, EntityAction[] entities);
        [OperationContract] void DeleteMultiEntityAction(AbstractUserContext userContext, EntityAction[] entities);
        /// <summary>
        /// The answer is one int that applies to every listed entity.
        /// </summary>
        [OperationContract] void ProcessMultiIntAction(AbstractUserContext userContext, EntityAction[] entities, int answer);
        /// <summary>
        /// The only action operation that returns something to steer a flow: a
        /// FlowExecutionStateInstruction for the one named entity.
        /// </summary>
        [OperationContract] TorveNor.Design.Flow.Service.Execution.FlowExecutionStateInstruction ProcessRunFlowFromInstructionAction(AbstractUserContext userContext, string actionUniqueName, string entityId);
        [OperationContract] TorveNor.Data.ORMapper.EntityHeaderData[] SearchConfigurations(AbstractUserContext userContext, string searchString, TorveNor.ServiceLayer.Services.ConfigurationStorage.ElementType[] elementTypes);
        /// <summary>
        /// Every DateTime filter is nullable, and folderSearchType is a nullable enum, so a caller
        /// can leave out any filter. The boolean flags and the tags array narrow the search
        /// further.
        /// </summary>
        [OperationContract] TorveNor.Data.ORMapper.EntityHeaderData[] SearchEntities(AbstractUserContext userContext, string textToSearch, EntityTypeInfo[] entityTypes, bool excludeHidden, bool searchDescription, System.DateTime? olderThan, System.DateTime? newerThan, bool createdByMe, bool lastUpdatedByMe, System.DateTime? updatedWithinDays, System.DateTime? notUpdatedWithinDays, string[] tags, string rootFolderId, FolderSearchType? folderSearchType);
        [OperationContract] void PickGroups(AbstractUserContext userContext, string actionUniqueName, string entityId, TorveNor.ServiceLayer.Services.Accounts.Group[] groups);
        [OperationContract] void MultiPickGroups(AbstractUserContext userContext, EntityAction[] entities, TorveNor.ServiceLayer.Services.Accounts.Group[] groups);
        [OperationContract] void PickAccounts(AbstractUserContext userContext, string actionUniqueName, string entityId, TorveNor.ServiceLayer.Services.Accounts.Account[] accounts);
        /// <summary>
        /// Differs from GetEntitiesForFolder by also taking configuration element types. Both cap
        /// the result at maxCount.
        /// </summary>
        [OperationContract] EntitySearchReturn GetElementRegistrationEntitiesForFolder(AbstractUserContext userContext, string folderId, EntityTypeInfo[] entityTypes, TorveNor.ServiceLayer.Services.ConfigurationStorage.ElementType[] elementTypes, int maxCount);
        [OperationContract] EntitySearchReturn GetEntitiesForFolder(AbstractUserContext userContext, string folderId, EntityTypeInfo[] entityTypes, int maxCount);
        [OperationContract] void SelectEntityAction(AbstractUserContext userContext, string actionUniqueName, string entityId, string selectedEntityId);
        [OperationContract] void ProcessMultiTitleAndDescriptionAction(AbstractUserContext userContext, EntityAction[] entities, TitleAndDescription titleAndDescription);
        [OperationContract] void ProcessDateTimeAction(AbstractUserContext userContext, string actionUniqueName, string entityId, System.DateTime value);
        [OperationContract] void ProcessMultiTextAction(AbstractUserContext userContext, EntityAction[] entities, string answer);
        [OperationContract] void ProcessFileAction(AbstractUserContext userContext, string actionUniqueName, string entityId, TorveNor.Data.DataTypes.FileData file);
        [OperationContract] void ProcessTitleDescriptionAndFileAction(AbstractUserContext userContext, string actionUniqueName, string entityId, TorveNor.ServiceLayer.Services.Document.TitleDescriptionAndFile answer);
        [OperationContract] void ProcessMultiTitleDescriptionAndFileAction(AbstractUserContext userContext, EntityAction[] entities, TorveNor.ServiceLayer.Services.Document.TitleDescriptionAndFile answer);
        /// <summary>
        /// Same inputs as ProcessDownloadFileAction, but it returns a FileReference instead of the
        /// FileData itself.
        /// </summary>
        [OperationContract] TorveNor.ServiceLayer.Services.FileReference.FileReference ProcessDownloadFileActionForFileReference(AbstractUserContext userContext, string actionUniqueName, string entityId);
        [OperationContract] TorveNor.Data.DataTypes.FileData ProcessDownloadFileAction(AbstractUserContext userContext, string actionUniqueName, string entityId);
        /// <summary>
        /// Many entities go in and a single FileData comes back for all of them.
        /// </summary>
        [OperationContract] TorveNor.Data.DataTypes.FileData ProcessDownloadFileMultipleAction(AbstractUserContext userContext, string actionUniqueName, EntityAction[] entities);
        [OperationContract] void MultiPickFolder(AbstractUserContext userContext, EntityAction[] entities, string folderId);
        /// <summary>
        /// Takes the entity type name as a string, so the caller doesn't need a typed entity class
        /// for the entity.
        /// </summary>
        [OperationContract] ActionHeader[] GetActionHeadersForAnyEntity(AbstractUserContext userContext, EntityActionType[] types, string entityTypeName, string entityId);
    }
}
