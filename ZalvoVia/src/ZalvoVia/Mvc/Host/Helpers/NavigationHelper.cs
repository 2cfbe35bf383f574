/*
 * Holds one process-wide current folder id, which ElementRegistrationHelper.GetFolders overwrites
 * on every call; all callers share this static value.
 */
using ZalvoVia.Security;
using TorveNor;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;
using System.Web.Configuration;

namespace ZalvoVia.Mvc.Host.Helpers
{
	public static class NavigationHelper
	{
		private static string currentFolderId;
		public static string CurrentFolderId
		{
			get { return currentFolderId; }
			set { currentFolderId = value; }
		}
	}
}
