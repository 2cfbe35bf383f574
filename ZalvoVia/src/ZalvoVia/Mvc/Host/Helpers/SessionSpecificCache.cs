/*
 * Keeps per-session values in a static time-bound cache keyed by the current user's
 * ClientEventSessionId, with a dictionary of named objects for each session. Its main use is a
 * short list of folder view data per session. A miss fills the list from the folder service, and
 * the list holds at most five entries, newest first. One static lock guards the cache and the
 * dictionaries and lists inside it. The folder helpers call GetValue and Store while already
 * holding that lock, which C# lock allows on the same thread, and the server call on a miss runs
 * outside it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorveNor;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;


namespace ZalvoVia.Mvc.Host.Helpers
{
	public class SessionSpecificCache
	{
		public const int MaxUsersFoldersInListCount = 5;
		public const string FOLDER_VIEW_DATA_KEY = "Users-Folders";

		private static readonly TimeBoundCache<string, Dictionary<string, object>> sessionCache = new TimeBoundCache<string, Dictionary<string, object>>(TimeSpan.FromMinutes(15), TimeSpan.FromMinutes(15));
		private static readonly object syncRoot = new object();

		public static T GetValue<T>(string key) where T : class
		{
			var userContext = Security.ContextHolder.GetCurrentUserContext();
			lock (syncRoot)
			{
				// A null read is treated as no entry for this session. On a miss an empty
				// dictionary is created, yet null is still returned.
				Dictionary<string, object> clientValues = sessionCache[userContext.ClientEventSessionId];
				if (clientValues == null)
				{
					sessionCache[userContext.ClientEventSessionId] = new Dictionary<string, object>();
					return null;
				}
				// A present key whose value is not a T also yields null, because of the as cast.
				return (clientValues.ContainsKey(key)) ? clientValues[key] as T : null;
			}
		}

		public static void Store(string key, object value)
		{
			var userContext = Security.ContextHolder.GetCurrentUserContext();
			// Without a user context, nothing is stored and no error is raised.
			if (userContext == null) return;
			lock (syncRoot)
			{
				Dictionary<string, object> clientValues = sessionCache[userContext.ClientEventSessionId];
				if (clientValues == null)
				{
					clientValues = new Dictionary<string, object>();
					sessionCache[userContext.ClientEventSessionId] = clientValues;
				}
				clientValues[key] = value;
			}
		}

		public static FolderViewData GetFolderViewData(string folderId)
		{
			List<FolderViewData> folderDataAll;
			FolderViewData folderData;
			lock (syncRoot)
			{
				folderDataAll = GetValue<List<FolderViewData>>(FOLDER_VIEW_DATA_KEY);
				if (folderDataAll == null)
				{
					folderDataAll = new List<FolderViewData>();
					Store(FOLDER_VIEW_DATA_KEY, folderDataAll);
				}

				// A hit returns the cached object itself, so StoreViewData changes the cached copy
				// in place. Hits do not move the entry to the front.
				folderData = folderDataAll.FirstOrDefault(f => f.FolderID == folderId);
			}
			if (folderData != null) return folderData;

			//couldn't find it, get new one from server
			folderData = ServiceHolder.FolderService.GetFolderViewData(Security.ContextHolder.GetCurrentUserContext(), folderId, new EntityActionType[1]);
			// A null from the server is not cached, so the next call asks the server again.
			if (folderData == null)
			{//no access
				return null;
			}

			lock (syncRoot)
			{
				// The list keeps at most five entries. With five present, index 4 (the oldest
				// insert) is dropped and the new data goes in at index 0, which leaves five.
				if (folderDataAll.Count >= MaxUsersFoldersInListCount)
				{
					folderDataAll.RemoveAt(MaxUsersFoldersInListCount - 1);
				}
				folderDataAll.Insert(0, folderData);
			}
			return folderData;
		}

		public static DataPair[] GetViewData(string folderId)
		{
			FolderViewData folderData = GetFolderViewData(folderId);
			// When no folder data is found, an empty array is returned rather than null.
			return (folderData != null) ? folderData.FolderData : new DataPair[] {};
		}

		public static void StoreViewData(string folderId, DataPair[] folderData)
		{
			FolderViewData fd = GetFolderViewData(folderId);
			if (fd != null) fd.FolderData = folderData;
		}

		public static void RefreshFolderViewData(string folderId)
		{
			// Dropping this session's entry first forces GetFolderViewData to fetch fresh data and
			// put it at the front.
			ClearFolderViewDataForMeOnly(folderId);
			GetFolderViewData(folderId);
		}

		public static void ClearFolderViewDataForMeOnly(string folderId)
		{
			List<FolderViewData> folderDataAll = GetValue<List<FolderViewData>>(FOLDER_VIEW_DATA_KEY);
			if (folderDataAll == null) return;
			lock (syncRoot)
			{
				FolderViewData folderViewData = folderDataAll.FirstOrDefault(f => f.FolderID == folderId);
				if (folderViewData != null)
				{
					folderDataAll.Remove(folderViewData);
				}
			}
		}

		public static void ClearFolderViewDataForAll(string folderId)
		{
			lock (syncRoot)
			{
				// Walks every session in the cache, so other users' lists lose this folder too and
				// fetch it again on their next read.
				foreach (var clientKey in sessionCache.AllKeys)
				{
					var clientValues = sessionCache[clientKey];
					if (clientValues == null || !clientValues.ContainsKey(FOLDER_VIEW_DATA_KEY)) continue;
					var folderDataAll = clientValues[FOLDER_VIEW_DATA_KEY] as List<FolderViewData>;
					if (folderDataAll != null)
					{
						FolderViewData folderViewData = folderDataAll.FirstOrDefault(f => f.FolderID == folderId);
						if (folderViewData != null)
						{
							folderDataAll.Remove(folderViewData);
						}
					}
				}
			}
		}

		public static void ClearSessionDataForMe()
		{
			var userContext = Security.ContextHolder.GetCurrentUserContext();
			lock (syncRoot)
			{
				// Removes the whole dictionary, including the folder list and the values stored
				// under any other key.
				sessionCache.Remove(userContext.ClientEventSessionId);
			}
		}
	}
}
