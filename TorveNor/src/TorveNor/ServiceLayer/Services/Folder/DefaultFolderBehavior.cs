using TorveNor.ServiceLayer.Actions;

namespace TorveNor.ServiceLayer.Services.Folder
{
    /// <summary>
    /// What a folder does; a folder names a subclass in its FolderBehaviorType. The default offers the proposed actions.
    /// </summary>
    public class DefaultFolderBehavior
    {
        public virtual BaseActionType[] GetFolderActions(Folder folder, BaseActionType[] proposedActions, EntityActionType[] types)
        {
            return proposedActions;
        }
    }
}
