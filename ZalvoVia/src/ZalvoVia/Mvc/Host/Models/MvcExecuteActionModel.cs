/*
 * Resolves an action by unique name and an entity by id through the folder service for the current
 * user, then exposes them for running the action. ActionMessage turns the pair into a message
 * through ActionMessageUtils, which builds ActionMessage and EntityActionInfo objects and maps
 * EntityActionInfo arrays to EntityAction arrays. The constructor throws when the action is
 * missing, but a failed entity lookup only leaves the entity null. Members that read the entity
 * return empty values in that case.
 */
using TorveNor.ServiceLayer.Actions;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.Utilities.Messaging;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Security;
using System;

namespace ZalvoVia.Mvc.Host.Models
{
    public class MvcExecuteActionModel
    {
        public MvcExecuteActionModel()
        {
            
        }

        /// <summary>
        /// Both lookups use the current user context, so the action and entity are the ones that
        /// user can reach; the id is stored even when no entity is found.
        /// </summary>
        public MvcExecuteActionModel(string actionUniqueName, string entityId)
        {
            EntityId = entityId;
            action = ServiceHolder.FolderService.GetActionByUniqueName(ContextHolder.GetCurrentUserContext(), actionUniqueName);
            if (action != null)
            {
                try
                {
                    // Any exception from this lookup or the not-found check is caught, so the
                    // constructor still succeeds and EntityHeader stays null.
                    entity = ServiceHolder.FolderService.GetEntityByID(ContextHolder.GetCurrentUserContext(), entityId);
                    if (entity == null)
                        throw new Exception(string.Format("Entity not found by Id: {0}", entityId));
                }
                catch (Exception)
                {
                }
            }
            else
            {
                throw new Exception(string.Format("Action not found by unique name: {0}", actionUniqueName));
            }
        }

        private BaseActionType action;
        public BaseActionType BaseActionType
        {
            get
            {
                return action;
            }
        }
        private EntityHeaderData entity;
        public EntityHeaderData EntityHeader
        {
            get
            {
                return entity;
            }
        }
        public string EntityId { get; set; }
        public string FolderId { get; set; }
        /// <summary>
        /// Read from the resolved action rather than stored, so it needs an action, which only the
        /// two-argument constructor sets.
        /// </summary>
        public string ActionUniqueName
        {
            get
            {
                return BaseActionType.ActionUniqueName;
            }
        }
        /// <summary>
        /// Gives an empty string instead of failing when no entity was found.
        /// </summary>
        public string EntityTypeName
        {
            get
            {
                if (entity == null)
                    return string.Empty;
                else
                    return EntityHeader.TypeName;
            }
        }

        private ActionMessage actionMessage;
        /// <summary>
        /// Rebuilt on every read from the current action and entity; with no entity a new empty
        /// ActionMessage is returned and the field is left unchanged.
        /// </summary>
        public ActionMessage ActionMessage
        {
            get
            {
                if (entity == null)
                    return new ActionMessage();

                // The entity's own folder id is used here, not the FolderId property.
                actionMessage = ActionMessageUtils.BuildActionMessage(action, ContextHolder.GetCurrentUserContext(), EntityTypeName, EntityHeader.Id, EntityHeader.FolderID);
                return actionMessage;
            }
        }
        public string UniqueId { get; set; }
        public EntityAction[] EntityActionsInfo { get; set; }
    }
    /// <summary>
    /// Builds action messages and entity action records from an action and entity identifiers, and
    /// maps between the two entity record types.
    /// </summary>
    public static class ActionMessageUtils
    {
        public static ActionMessage BuildActionMessage(BaseActionType action, AbstractUserContext user, string entityClassName, string entityID, string folderID)
        {
            // Wraps one entity in a one-element array with a null action id; the same folder id
            // goes on both the message and the entity record.
            return BuildActionMessage(action, user, new EntityActionInfo[] { BuildEntityActionInfo(folderID, entityClassName, entityID, null) }, folderID);
        }

        /// <summary>
        /// Copies name, type name, refresh scope, lease-check flag and unique name from the action;
        /// a null entity array becomes an empty one so Entities is never null.
        /// </summary>
        public static ActionMessage BuildActionMessage(BaseActionType action, AbstractUserContext user, EntityActionInfo[] entities, string folderID)
        {
            return new ActionMessage()
            {
                FolderID = folderID,
                RefreshScope = action.RefreshScope,
                ActionName = action.Name,
                ActionTypeName = action.GetType().FullName,
                RequiresLeaseCheck = action.RequiresLeaseCheck,
                ActionUniqueName = action.ActionUniqueName,
                Entities = entities ?? new EntityActionInfo[0]
            };
        }

        /// <summary>
        /// Same as the four-argument overload with no folder id.
        /// </summary>
        public static EntityActionInfo BuildEntityActionInfo(string entityClassName, string entityID, string actionID)
        {
            return BuildEntityActionInfo(null, entityClassName, entityID, actionID);
        }

        public static EntityActionInfo BuildEntityActionInfo(string folderId, string entityClassName, string entityID, string actionID)
        {
            return new EntityActionInfo()
            {
                FolderID = folderId,
                EntityClassName = entityClassName,
                EntityID = entityID,
                ActionID = actionID
            };
        }

        /// <summary>
        /// Maps each record field by field, with ActionID becoming ActionUniqueName; a null array
        /// gives an empty result. For example one record with ActionID "a" and EntityID "e" gives
        /// one EntityAction with ActionUniqueName "a" and EntityId "e".
        /// </summary>
        public static EntityAction[] GetEntityActions(EntityActionInfo[] array)
        {
            var actions = new System.Collections.Generic.List<EntityAction>();
            foreach (var item in (array ?? new EntityActionInfo[0]))
            {
                actions.Add(new EntityAction()
                {
                    ActionUniqueName = item.ActionID,
                    EntityId = item.EntityID,
                    EntityTypeName = item.EntityClassName,
                    EntityFolderId = item.FolderID
                });
            }
            return actions.ToArray();
        }
    }
}
