/*
 * Serves the download of a stored file reference when the portal runs the FileReference download
 * action that FileReferenceService registers; the action's entity id is the file reference's id.
 * GetFile builds on GetFileReference and turns the stored record into file data.
 */
using TorveNor.Data.DataTypes;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Actions.Common;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.FileReference
{
    /// <summary>The server handler of a file reference's download action: the stored file reference the entity id names.</summary>
    public class FileReferenceDownloadHandler : IDownloadFileActionHandler
    {
        public FileReference GetFileReference(AbstractUserContext userContext, BaseActionType action, EntityAction entity)
        {
            // Looks up by entity.EntityId alone, whether or not the upload was finished.
            return new ORM<FileReference>().Fetch(entity.EntityId);
        }

        public FileData GetFile(AbstractUserContext userContext, BaseActionType action, EntityAction entity)
        {
            FileReference file = GetFileReference(userContext, action, entity);
            // An unknown id gives null instead of throwing.
            return file == null ? null : new FileData(file.FileName, file.Contents);
        }
    }
}
