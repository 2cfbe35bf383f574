/*
 * Portal navigation. It tracks the current folder and page, opens folders in the main view or in a
 * window with optional page parameters, opens paths, logs out and shows the error page.
 */
using TorveNor.ServiceLayer.Services.ContextData;

namespace Decisions.Silverlight.UI.LocalServices
{
    public interface INavigationService
    {
        // Properties
        string CurrentFolderId { get; }
        string CurrentPageName { get; }

        // Methods
        void OpenFolder(string folderId, params DataPair[] pageParameters);
        /// <summary>
        /// Overloads choose a named page or a browser flag; DataPair parameters may be left empty.
        /// </summary>
        void OpenFolder(string folderId, string pageName, params DataPair[] pageParameters);
        void OpenFolder(string folderId, bool showBrowser, params DataPair[] pageParameters);
        
        void OpenFolderInWindow(string folderId, bool showAlternateViews, params DataPair[] pageParameters);
        void OpenFolderInWindow(string folderId, string pageName, bool showAlternateViews, params DataPair[] pageParameters);
        void Open(string path);
        void Logout();

        /// <summary>
        /// Show the main error page with the given error message.
        /// </summary>
        /// <param name="error"></param>
        void ShowErrorPage(string error);
    }
}
