using System.Linq;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Actions.Common;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.SL;

namespace Decisions.Silverlight.UI.Controls
{
    /// <summary>Builds the context menu entries of an entity's actions; a click runs the action on the entity through the server.</summary>
    public static class ContextMenuItemsBuilder
    {
        public static ContextMenuItem[] BuildActions(BaseActionType[] actions, string entityTypeName, string entityId)
        {
            return actions.Select(action => new ContextMenuItem(action.Name, item => SilverDispatcher.StartSafeThread(() =>
                new CommonActionServiceClient().ProcessMultiConfirmAction(SilverServices.Context,
                    new[] { new EntityAction() { ActionUniqueName = action.ActionUniqueName, EntityId = entityId, EntityTypeName = entityTypeName } })))).ToArray();
        }
    }
}
