/*
 * Turns a select-entity action into an entity picker's inputs: the allowed entity types and the
 * picker's display settings. It also decides whether one entity may be picked under a registration
 * model's types and filters. The methods are static and share no state.
 */
using TorveNor.Data.ORMapper;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Actions.Common;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.Utilities;
using System.Linq;
using ZalvoVia.Security;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;

namespace ZalvoVia.Mvc.Host.Helpers
{
    public class EntityActionHandlerHelper
    {
        /// <summary>
        /// Explicit EntityTypeInfos take precedence; otherwise each type name becomes an info with
        /// only EntityTypeName set. With both empty the result is null, not an empty array.
        /// </summary>
        public static EntityTypeInfo[] BuildEntityTypes(BaseSelectEntityAction action)
        {
            EntityTypeInfo[] entityTypes = null;

            if (!ArrayUtilities.IsEmpty(action.EntityTypeInfos))
                entityTypes = action.EntityTypeInfos;
            else if (!ArrayUtilities.IsEmpty(action.TypeNames))
                entityTypes = action.TypeNames.Select(t => new EntityTypeInfo() { EntityTypeName = t }).ToArray();

            return entityTypes;
        }

        public static EntityPickerSettings BuildPickerSettings(BaseSelectEntityAction action, string currentFolderId)
        {
            var pickerSettings = new EntityPickerSettings()
            {
                Title = (action.Title ?? action.Name),
                CurrentFolderId = currentFolderId,
                RootFolderId = action.RootFolderID,
                SessionId = action.SessionID,
                ShowFolders = action.ShowFolders,
                ExpandFolders = action.ExpandFolders,
                Actions = action.Actions,
                EntityVisibility = action.EntityVisibility,
                FolderVisibility = action.FolderVisibility
            };
            // With no root folder, the picker expands the current folder if one is known, else the
            // read-only folders; the flag is OR-ed in, so expand choices copied from the action
            // are kept.
            if (string.IsNullOrEmpty(pickerSettings.RootFolderId))
            {
                if (!string.IsNullOrEmpty(pickerSettings.CurrentFolderId))
                    pickerSettings.ExpandFolders |= PickerFolders.CurrentFolder;
                else
                    pickerSettings.ExpandFolders |= PickerFolders.ReadOnlyFolders;
            }
            return pickerSettings;
        }

        public static bool EntityCanBePicked(EntityHeaderData entity, SelectElementRegistrationTreeModel registrationTreeModel)
        {
            try
            {
                // Both the type name and the extension type name must match, so an entity of the
                // right type with another extension is refused.
                if (!registrationTreeModel.EntityTypeInfos.Any(t => t.EntityTypeName == entity.TypeName && t.ExtensionTypeName == entity.ExtensionTypeName))
                    return false;

                return ServiceHolder.FolderService.FilterEntity(ContextHolder.GetCurrentUserContext(), entity.Id, registrationTreeModel.Filters);
            }
            catch (System.Exception)
            {
                // Any failure, in the type check or in the folder service filter, counts as not
                // pickable and is not logged here.
                return false;
            }
        }
    }
}
