/*
 * Holds the settings of an action button that points at a folder, a page or both, and exposes them
 * to a property editor through classification attributes. Setters raise change notifications so
 * that dependent fields can show or hide. FolderId is stored hidden, while FolderName and
 * FolderPath are read-only display values whose visibility follows the derived HasFolderId flag.
 * PageName and HasPageName are paired the same way. ShowInNewWindow governs the visibility of
 * ShowAlternateViews.
 */
using System;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using Decisions.Silverlight.UI.Controls;
using TorveNor.ServiceLayer;
using TorveNor.Utilities.validation.Rules;
using Welnotec.Editors;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Utilities.caching;
using CoreServicesClients.SilverlightUtilities;

namespace Welnotec.Components.Page.ActionButtons
{
    /// <summary>
    /// An actionbutton that link to another folder or url.
    /// </summary>
    [Writable]
    public sealed class NavigateButton : ActionButtonBase
    {
        private string folderId, pageName, folderName, folderPath;
        /// <summary>
        /// A new button starts with showInNewWindow false and showAlternateViews true.
        /// </summary>
        private bool showInNewWindow = false, showAlternateViews = true;

        #region Folder properties
        [WritableValue]
        [PropertyHidden]
        public String FolderId
        {
            get { return folderId; }
            // Assigning the current value returns early, so no FolderId notification fires.
            set { if (folderId == value) return; folderId = value; OnPropertyChanged("FolderId"); }
        }

        [PropertyClassification(10, "Folder Name", "Link Information")]
        [WritableValue]
        [ReadonlyEditor]
        [PropertyHiddenByValue("HasFolderId", true, false)]
        public String FolderName { get => folderName; set => folderName = value; }


        [PropertyClassification(15, "Path", "Link Information")]
        [WritableValue]
        [ReadonlyEditor]
        [PropertyHiddenByValue("HasFolderId", true, false)]
        public String FolderPath { get => folderPath; set => folderPath = value; }

        [PropertyHidden]
        public bool HasFolderId
        {
            get
            {
                // Null, empty and whitespace-only ids all count as no folder; for example "  "
                // gives false and "abc" gives true.
                return !String.IsNullOrWhiteSpace(folderId);
            }
        }
        #endregion

        #region Page properties

        [ReadonlyEditor]
        [PropertyHiddenByValue("HasPageName", true, false)]
        [WritableValue]
        [PropertyClassification(20, "Page Name", "Link Information")]
        public String PageName
        {
            get { return pageName; }
            // HasPageName is notified as well, because it is computed from pageName and has no
            // setter of its own to announce a change.
            set { if (pageName == value) return; pageName = value; OnPropertyChanged("PageName"); OnPropertyChanged("HasPageName"); }
        }

        [PropertyHidden]
        public bool HasPageName
        {
            get
            {
                return !String.IsNullOrWhiteSpace(pageName);
            }
        }
        #endregion

        #region Misc properties
        [WritableValue]
        [PropertyClassification(30, "Show In New Window", "Link Information")]
        public bool ShowInNewWindow
        {
            get { return showInNewWindow; }
            set { if (showInNewWindow == value) return; showInNewWindow = value; OnPropertyChanged("ShowInNewWindow"); }
        }

        [WritableValue]
        [PropertyHiddenByValue("ShowInNewWindow", true, false)]
        [PropertyClassification(40, "Show Alternate Views", "Link Information")]
        public bool ShowAlternateViews
        {
            get { return showAlternateViews; }
            set { if (showAlternateViews == value) return; showAlternateViews = value; OnPropertyChanged("ShowAlternateViews"); }
        }
        #endregion
    }
}
