/*
 * Describes one folder button: its text, the folder it opens, an optional page, how that page is
 * shown, its display type and its sort position. Setting Folder drives a chain of hidden flags. A
 * non-blank folder enables the page option. A blank folder clears PageName, which turns off the
 * window option and resets ShowInWindow to false and AlternativeViews to true. Changes are
 * announced through PropertyChanged, and the chosen folder is reported as an element usage.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using System;
using System.ComponentModel;

namespace Welnotec.Components.Page
{
    public class GotoFolder : INotifyPropertyChanged, TorveNor.Design.IElementLinkProvider
    {
        private string buttonText;

        [WritableValue]
        [RequiredProperty("Text Required")]
        [PropertyClassification(0, "Button Text", new string[] { "Specify Action" })]
        public string ButtonText
        {
            get { return buttonText; }
            set { buttonText = value; }
        }
       

        private string selectedFolder;
        [FolderPickerEditor]
        [PropertyClassification(1, "Select Folder", new string[] { "Specify Action" })]
        [RequiredProperty("Folder need to be selected")]
        [WritableValue]
        public string Folder
        {
            get { return this.selectedFolder; }
            // The Folder event is raised before the dependent flags are recalculated. Because a
            // blank folder resets PageName and the window settings, any values given to them
            // earlier are lost whenever Folder is later set blank.
            set
            {
                this.selectedFolder = value;
                this.OnPropertyChanged("Folder");
                ShowPageNameProperty();
            }
        }

        /// <summary>
        /// A folder made only of spaces counts as empty. For Folder = "  " the trimmed text is
        /// empty, so the option turns false and PageName is cleared.
        /// </summary>
        private void ShowPageNameProperty()
        {
            if (!String.IsNullOrEmpty(Folder) &&  !String.IsNullOrEmpty(Folder.Trim()))
                ShowPageNameOption = true;
            else
                ShowPageNameOption = false;
        }
        /// <summary>
        /// Hidden flag that controls whether the Page Name field is shown. The notification is
        /// raised before PageName is cleared, and setting the flag to true leaves PageName
        /// unchanged.
        /// </summary>
        private bool showPageNameOption = false;
        [WritableValue]
        [PropertyHidden]
        public bool ShowPageNameOption
        {
            get { return showPageNameOption; }
            set
            {
                showPageNameOption = value;
                OnPropertyChanged("ShowPageNameOption");

                if (!showPageNameOption)
                {
                    PageName = string.Empty;
                }
            }
        }

        /// <summary>
        /// Hidden flag that gates the window settings. Turning it off forces ShowInWindow to false
        /// and AlternativeViews back to its default of true.
        /// </summary>
        private bool showInWindowOption1 = false;
        [PropertyHidden]
        [WritableValue]
        public bool ShowInWindowOption1
        {
            get { return showInWindowOption1; }
            set
            {
                showInWindowOption1 = value;
                OnPropertyChanged("ShowInWindowOption1");
                if (!showInWindowOption1)
                {
                    ShowInWindow = false;
                    AlternativeViews = true;
                }
            }
        }

        /// <summary>
        /// Every assignment re-evaluates the window option. A non-blank name such as Details
        /// enables it, while a blank or whitespace name disables it and resets the window settings.
        /// </summary>
        private string selectedPage;
        [PropertyHiddenByValue("ShowPageNameOption", true)]
        [PropertyClassification(2, "Page Name", new string[] { "Specify Action" })]
        [WritableValue]
        public string PageName
        {
            get { return this.selectedPage; }
            set
            {
                this.selectedPage = value;
                this.OnPropertyChanged("PageName");
                ShowInWindowOption();
            }
        }

        private void ShowInWindowOption()
        {
            if (!String.IsNullOrEmpty(PageName) && !String.IsNullOrEmpty(PageName.Trim()))
            {
                ShowInWindowOption1 = true;
            }
            else
                ShowInWindowOption1 = false;
        }

        private bool showInWindow = false;
        [WritableValue]
        [PropertyClassification(3, "Show InWindow", new string[] { "Specify Action" })]
        [PropertyHiddenByValue("ShowInWindowOption1", true)]
        public bool ShowInWindow
        {
            get { return showInWindow; }
            set
            {
                showInWindow = value;
                OnPropertyChanged("ShowInWindow");
            }
        }

        /// <summary>
        /// Starts as true. Two attributes make its editor visibility depend on both ShowInWindow
        /// and ShowInWindowOption1.
        /// </summary>
        private bool alternativeViews = true;
        [PropertyClassification(4, "Show Alternative Views", new string[] { "Specify Action" })]
        [PropertyHiddenByValue("ShowInWindow", true)]
        [WritableValue]
        [PropertyHiddenByValue("ShowInWindowOption1", true)]
        public bool AlternativeViews
        {
            get { return alternativeViews; }
            set
            {
                alternativeViews = value;
            }
        }

        /// <summary>
        /// Sort index and display type skip the notification when the value is unchanged. Display
        /// type defaults to Menu.
        /// </summary>
        private int sortIndex = 0;
        [WritableValue]
        [PropertyClassification(6, "Sort index", new string[] { "Specify Action" })]
        public int SortIndex
        {
            get { return sortIndex; }
            set
            {
                if (sortIndex == value) return;
                sortIndex = value;
                OnPropertyChanged("SortIndex");
            }
        }

        private FolderButtonType type = FolderButtonType.Menu;
        [WritableValue]
        [PropertyClassification(5, "Display type", new string[] { "Specify Action" })]
        public FolderButtonType Type
        {
            get
            {
                return type;
            }
            set
            {
                if (type == value) return;
                type = value;
                OnPropertyChanged("Type");
            }
        }

        /// <summary>
        /// Returns the button text as stored, which is null until ButtonText is assigned.
        /// </summary>
        public override string ToString()
        {
            return this.buttonText;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Uses IsNullOrWhiteSpace, matching the blank checks above. Returns a single usage with
        /// role Folder, or null instead of an empty array, which FoldersBar treats as empty.
        /// </summary>
        public TorveNor.Design.ElementUsageData[] GetElementUsages()
        {
            if (!String.IsNullOrWhiteSpace(Folder))
                return new TorveNor.Design.ElementUsageData[] { new TorveNor.Design.ElementUsageData() { ToEntityId = Folder, Role = "Folder" } };
            else
                return null;
        }
    }
}
