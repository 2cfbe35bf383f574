using TorveNor.Data.DataTypes;
using TorveNor.ServiceLayer.Services.FileReference;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Actions.Common
{
    /// <summary>The server handler of a file download action: gives the entity's file, kept as a file reference or as data.</summary>
    public interface IDownloadFileActionHandler
    {
        /// <summary>The entity's file as a stored file reference; null when it is not kept as one.</summary>
        FileReference GetFileReference(AbstractUserContext userContext, BaseActionType action, EntityAction entity);
        FileData GetFile(AbstractUserContext userContext, BaseActionType action, EntityAction entity);
    }
}
