/*
 * Local cache contract: get and store pairs for folders, folder view data and view data keyed by
 * folder id, raw byte data under a string key, and generic values under a key with an optional
 * keep time.
 */
using Decisions.Silverlight.UI.Controls.PropertyGrid;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Actions.Common;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Services.Folder;
using System;
using System.Collections.Generic;
using Decisions.Silverlight.UI.LocalServices;

namespace Decisions.Silverlight.UI.LocalServices
{
    public interface ICachingService
    {
        Folder GetFolder(string folderId);
        void StoreFolder(Folder folder);
        FolderViewData GetFolderViewData(string folderId);
        void StoreFolderViewData(string folderId, FolderViewData folderViewData);
        /// <summary>
        /// Refresh exists only for folder view data; the other folder entries have just get and
        /// store.
        /// </summary>
        void RefreshFolderViewData(string folderId);

        DataPair[] GetViewData(string folderId);
        void StoreViewData(string folderId, DataPair[] folderData);

        IEnumerable<BaseActionType> GetFolderActions(string folderId);
        
        void StoreFolderData(string key, byte[] data);                 
        byte[] GetFolderData(string key);
        

        void StoreData<T>(string key, T value);

        void StoreData<T>(string key, T value, TimeSpan keep);

        void RemoveData(string key);

        T GetData<T>(string key);
    }
}
