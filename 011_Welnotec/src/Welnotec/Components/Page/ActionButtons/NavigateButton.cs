/*
 * Holds the link settings of an action button that points at a folder or a page, and reports the
 * linked folder as an element usage. The guarded setters raise a property-changed notification
 * only when the new value differs from the stored one. HasFolderId and HasPageName are computed
 * from the stored ids and are referenced by the PropertyHiddenByValue attributes of the link
 * fields. GetElementUsages adds a Folder entry to whatever the base class reports.
 */
namespace Welnotec.Components.Page.ActionButtons
{
    using System.Collections.Generic;
    using TorveNor.Design;
    using TorveNor.Design.ConfigurationStorage.Attributes;
    using TorveNor.Design.Properties;
    using TorveNor.Design.Properties.Attributes;

    /// <summary>
    /// This button links to a folder or a page.
    /// </summary>
    public sealed class NavigateButton : ActionButtonBase
    {
        private string folderId;
        private string pageName;
        private string folderName;
        private string folderPath;

        /// <summary>
        /// A null, empty or whitespace-only id counts as no folder, both for HasFolderId and for
        /// GetElementUsages.
        /// </summary>
        [WritableValueAttribute]
        [PropertyHiddenAttribute]
        public string FolderId
        {
            get
            {
                return this.folderId;
            }
            set
            {
                if (this.folderId == value)
                    return;
                this.folderId = value;
                OnPropertyChanged(nameof(FolderId));
            }
        }

        [PropertyClassification(10, "Folder Name", new string[] { "Link Information" })]
        [PropertyHiddenByValue(nameof(HasFolderId), true, false)]
        [ReadonlyEditor]
        [WritableValue]
        public string FolderName
        {
            get => folderName;
            set => folderName = value;
        }

        [PropertyClassification(15, "Path", new string[] { "Link Information" })]
        [PropertyHiddenByValue(nameof(HasFolderId), true, false)]
        [WritableValue]
        [ReadonlyEditor]
        public string FolderPath
        {
            get => folderPath;
            set => folderPath = value;
        }

        [PropertyHiddenAttribute]
        public bool HasFolderId
        {
            get
            {
                return !string.IsNullOrWhiteSpace(this.folderId);
            }
        }

        [WritableValueAttribute]
        [PropertyClassification(20, "Page Name", new string[] { "Link Information" })]
        [PropertyHiddenByValue(nameof(HasPageName), true, false)]
        [ReadonlyEditor]
        public string PageName
        {
            get
            {
                return this.pageName;
            }
            set
            {
                if (this.pageName == value)
                    return;
                this.pageName = value;
                OnPropertyChanged(nameof(PageName));
                // HasPageName is computed from pageName, so its change is announced together with
                // PageName's.
                OnPropertyChanged(nameof(HasPageName));
            }
        }

        [PropertyHiddenAttribute]
        public bool HasPageName
        {
            get
            {
                return !string.IsNullOrWhiteSpace(this.pageName);
            }
        }

        [WritableValueAttribute]
        [PropertyClassification(30, "Show In New Window", new string[] { "Link Information" })]
        public bool ShowInNewWindow
        {
            get
            {
                return this.showInNewWindow;
            }
            set
            {
                if (this.showInNewWindow == value)
                    return;
                this.showInNewWindow = value;
                OnPropertyChanged(nameof(ShowInNewWindow));
            }
        }

        /// <summary>
        /// Its visibility attribute references ShowInNewWindow; the value starts as true through
        /// the field initializer at the end of the class.
        /// </summary>
        [WritableValueAttribute]
        [PropertyClassification(40, "Show Alternate Views", new string[] { "Link Information" })]
        [PropertyHiddenByValue(nameof(ShowInNewWindow), true, false)]
        public bool ShowAlternateViews
        {
            get
            {
                return this.showAlternateViews;
            }
            set
            {
                if (this.showAlternateViews == value)
                    return;
                this.showAlternateViews = value;
                OnPropertyChanged(nameof(ShowAlternateViews));
            }
        }

        public override ElementUsageData[] GetElementUsages()
        {
            // A null result from the base class is treated as an empty list, so this method always
            // returns an array, never null.
            List<ElementUsageData> data = new List<ElementUsageData>(base.GetElementUsages() ?? new ElementUsageData[0]);

            // Example: a FolderId of "  " adds nothing; any non-blank id adds one entry with that
            // id as ToEntityId and the role Folder.
            if (!string.IsNullOrWhiteSpace(FolderId))
                data.Add(new ElementUsageData
                {
                    ToEntityId = FolderId,
                    Role = "Folder"
                });

            return data.ToArray();
        }

        /// <summary>
        /// ShowInNewWindow starts false and ShowAlternateViews starts true until a setter or loaded
        /// data changes them.
        /// </summary>
        bool showInNewWindow = false;
        bool showAlternateViews = true;
    }
}
