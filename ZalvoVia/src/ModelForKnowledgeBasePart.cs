/*
 * Builds a knowledge base folder tree under a fixed system root folder, using the folder service
 * and the current user's context. The root's subfolders form the top level. When the requested
 * folder lies deeper, each ancestor on its path is expanded with its own subfolders, so the tree
 * opens down to that folder's parent chain. Nodes are FolderForTreeViewModel objects whose
 * SubFolders hold the next level.
 */
using System.Collections.Generic;
using System.Linq;
using TorveNor.ServiceLayer;
using ZalvoVia.Mvc.Host.Models;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.ServiceLayer.Services.Folder;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Security;

/// <summary>
/// The tree list is an instance field that every call rebuilds and returns.
/// </summary>
public class ModelForKnowledgeBasePart
{
    public List<FolderForTreeViewModel> GetTreeModel(string folderId)
    {
        string systemRootFolderId = "SYSTEM/KNOWLEDGE BASE";
        var userContext = ContextHolder.GetCurrentUserContext();
        var folderServiceClient = ServiceHolder.FolderService;
        Folder[] rootSubFolders = folderServiceClient.GetSubFolders(userContext, systemRootFolderId);

        treeModel = new List<FolderForTreeViewModel>();
        foreach (var subFolder in rootSubFolders)
            treeModel.Add(new FolderForTreeViewModel { FolderForTree = new FolderForTree { FolderID = subFolder.FolderID, FolderName = subFolder.EntityName, HasSubFolders = subFolder.HasSubFolders } });

        // The system root itself, or a top-level folder (next check), needs only the first level.
        if (folderId != systemRootFolderId)
        {
            bool needLookingForFolders = !rootSubFolders.Any(f => f.FolderID == folderId);
            if (needLookingForFolders)
            {
                var parentFolders = folderServiceClient.GetParentFolders(userContext, folderId);
                // TakeWhile stops at the first entry equal to the system root and keeps only the
                // ancestors before it; if none matches, all are kept.
                parentFolders = parentFolders.TakeWhile(a => a.FolderId != systemRootFolderId).ToArray();

                // A Stack built from a sequence pops its last element first: ancestors [B, A,
                // ROOT] become [B, A], and A is popped before B, so the walk starts at the top
                // level.
                var parentIdsStack = new Stack<string>(parentFolders.Select(s => s.FolderId));

                if (parentIdsStack.Any())
                {
                    string rootfolderId = parentIdsStack.Pop();
                    var rootFolder = treeModel.FirstOrDefault(f => f.FolderForTree.FolderID == rootfolderId);
                    // Each pass fetches the current node's subfolders, attaches them, then looks
                    // for the next ancestor among them; the walk stops when the stack is empty or
                    // that ancestor is absent.
                    while (rootFolder != null)
                    {
                        var subFolders = folderServiceClient.GetSubFolders(userContext, rootfolderId);
                        List<FolderForTreeViewModel> subFoldersModel = new List<FolderForTreeViewModel>();
                        foreach (var subFolder in subFolders)
                            subFoldersModel.Add(new FolderForTreeViewModel { FolderForTree = new FolderForTree { FolderID = subFolder.FolderID, FolderName = subFolder.EntityName, HasSubFolders = subFolder.HasSubFolders } });

                        rootFolder.SubFolders = subFoldersModel;
                        if (!(parentIdsStack.Count > 0)) break;
                        rootfolderId = parentIdsStack.Pop();
                        rootFolder = rootFolder.SubFolders.FirstOrDefault(f => f.FolderForTree.FolderID == rootfolderId);
                    }
                }
            }
        }
        return treeModel;
    }

    private List<FolderForTreeViewModel> treeModel = new List<FolderForTreeViewModel>();
}
