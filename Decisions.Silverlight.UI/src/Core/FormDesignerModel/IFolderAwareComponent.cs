/*
 * Form component callbacks for folder messages, with one method each for data changes, removals,
 * additions, folder changes and entity changes.
 */
using TorveNor.ServiceLayer.Services.Folder;

namespace Decisions.Silverlight.UI.Core.FormDesignerModel
{
    public interface IFolderAwareComponent
    {
        void OnFolderDataChanged(FolderDataChangedMessage message);
        void OnFolderRemoved(FolderRemovedMessage message);
        void OnFolderAdded(FolderAddedMessage message);
        void OnFolderChanged(FolderChangedMessage message);
        void OnFolderEntitiesChanged(FolderEntitiesChangedMessage message);
    }
}
