using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Folder
{
    /// <summary>The folder service's contract; only the operations the portal calls.</summary>
    [ServiceContract]
    public interface IFolderService
    {
        [OperationContract] FolderForTree[] GetMyRootFoldersForTree(AbstractUserContext userContext);
        [OperationContract] FolderForTree[] GetSubFoldersForTree(AbstractUserContext userContext, string folderId);
        [OperationContract] FolderForTree GetFolderForTreeById(AbstractUserContext userContext, string folderId);
        [OperationContract] FolderForTree GetFolderForTreeByPath(AbstractUserContext userContext, string path);
        [OperationContract] bool HasSubFoldersInTree(AbstractUserContext userContext, string folderId);
    }
}
