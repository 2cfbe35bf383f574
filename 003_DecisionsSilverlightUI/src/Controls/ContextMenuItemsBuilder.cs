using System.Linq;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.SL;

namespace Decisions.Silverlight.UI.Controls
{
    public static class ContextMenuItemsBuilder
    {
        /// <summary>A menu item per action of the entity; clicking one runs that action on the server.</summary>
        public static ContextMenuItem[] BuildActions(BaseActionType[] actions, string entityTypeName, string entityId)
        {
            return (actions ?? new BaseActionType[0]).Where(a => a != null).Select(action => new ContextMenuItem(action.Name, item =>
                SilverDispatcher.StartSafeThread(() => new FolderServiceClient().RunActionForEntity(SilverServices.Context, action.Name, entityTypeName, entityId)))).ToArray();
        }
    }
}
