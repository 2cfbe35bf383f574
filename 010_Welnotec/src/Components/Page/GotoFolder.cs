/*
 * Describes one folder button: its text, target folder, optional page name, window and
 * alternative-view flags, display type and sort index. Setting Folder or PageName starts a cascade
 * through ShowPageNameOption and ShowInWindowOption1, two hidden flags that the visible options'
 * PropertyHiddenByValue attributes refer to. A blank folder clears the page name, and a blank page
 * name resets ShowInWindow to false and AlternativeViews to true. Because of this, values must be
 * assigned in the order Folder, PageName, then ShowInWindow and AlternativeViews, or a later
 * assignment can wipe out an earlier one.
 */
using System.ComponentModel;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.ConfigurationStorage.Attributes;


namespace Welnotec.Components.Page
{
    public class GotoFolder : INotifyPropertyChanged
    {
        private string buttonText;
        [PropertyClassification(0, "Button Text", new[] { "Specify Action" })]
        [WritableValue]
        [RequiredProperty("Text Required")]
        public string ButtonText
        {
            get { return buttonText; }
            set
            {
                // Stored without raising PropertyChanged.
                buttonText = value;
            }
        }

        private string selectedFolder;
        private int sortIndex = 0;
        /// <summary>
        /// Buttons default to the Menu display type and sort index 0.
        /// </summary>
        private FolderButtonType type = FolderButtonType.Menu;

        private bool showPageNameOption = false;

        [PropertyClassification(1, "Select Folder", new[] { "Specify Action" })]
        [FolderPickerEditor]
        [WritableValue]
        [RequiredProperty("Folder need to be selected")]
        public string Folder
        {
            get
            {
                return selectedFolder;
            }
            set
            {
                // There is no equality check, so assigning the same folder again still notifies
                // and reruns ShowPageNameProperty.
                selectedFolder = value;
                OnPropertyChanged("Folder");
                ShowPageNameProperty();
            }
        }

        private void ShowPageNameProperty()
        {
            // The first check keeps Trim from running on null. Example: Folder "  " trims to
            // empty, so ShowPageNameOption becomes false, which clears PageName. A non-blank
            // folder sets it true and leaves PageName unchanged.
            if (!string.IsNullOrEmpty(Folder) && !string.IsNullOrEmpty(Folder.Trim()))
                ShowPageNameOption = true;
            else
                ShowPageNameOption = false;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show page name option].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show page name option]; otherwise, <c>false</c>.
        /// </value>
        [PropertyHidden]
        [WritableValue]
        public bool ShowPageNameOption
        {
            get { return showPageNameOption; }
            set
            {
                showPageNameOption = value;
                OnPropertyChanged("ShowPageNameOption");
                // Only a false value clears PageName. That assignment goes through the PageName
                // setter, so it also resets ShowInWindowOption1 and the window settings below.
                if (!showPageNameOption)
                {
                    PageName = string.Empty;
                }
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether [show in window option1].
        /// </summary>
        /// <value><c>true</c> if [show in window option1]; otherwise, <c>false</c>.</value>
        [PropertyHidden]
        [WritableValue]
        public bool ShowInWindowOption1
        {
            get { return showInWindowOption1; }
            set
            {
                showInWindowOption1 = value;
                OnPropertyChanged("ShowInWindowOption1");
                // Turning the option off restores ShowInWindow to false and AlternativeViews to
                // its default of true; turning it on changes neither.
                if (!showInWindowOption1)
                {
                    ShowInWindow = false;
                    AlternativeViews = true;
                }
            }
        }



        private string selectedPage;
        /// <summary>
        /// Gets or sets the name of the page.
        /// </summary>
        /// <value>The name of the page.</value>
        [WritableValue]
        [PropertyHiddenByValue("ShowPageNameOption", true)]
        [PropertyClassification(2, "Page Name", new[] { "Specify Action" })]
        public string PageName
        {
            get { return selectedPage; }
            set
            {
                selectedPage = value;
                OnPropertyChanged("PageName");
                // Runs on every assignment, including the clear done by ShowPageNameOption.
                ShowInWindowOption();
            }
        }

        private void ShowInWindowOption()
        {
            // Uses the same blank test as for Folder: null, empty or whitespace-only names switch
            // ShowInWindowOption1 off.
            if (!string.IsNullOrEmpty(PageName) && !string.IsNullOrEmpty(PageName.Trim()) )
            {
                ShowInWindowOption1 = true;
            }
            else
                ShowInWindowOption1 = false;
        }
        private bool showInWindowOption1 = false;
        /// <summary>
        /// Gets or sets the show in window.
        /// </summary>
        /// <value>The show in window.</value> 
        [WritableValue]
        [PropertyHiddenByValue("ShowInWindowOption1", true)]
        [PropertyClassification(3, "Show InWindow", new[] { "Specify Action" })]
        public bool ShowInWindow       
        {
            get { return showInWindow; }
            set
            {
                showInWindow = value;
                OnPropertyChanged("ShowInWindow");
            }
        }
        private bool showInWindow = false;

        /// <summary>
        /// Gets or sets the alternative views.
        /// </summary>
        /// <value>The alternative views.</value>
        [WritableValue]
        [PropertyHiddenByValue("ShowInWindowOption1", true)]
        [PropertyHiddenByValue("ShowInWindow", true)]
        [PropertyClassification(4, "Show Alternative Views", new[] { "Specify Action" })]
        public bool AlternativeViews
        {
            get { return alternativeViews; }
            set
            {
                // AlternativeViews is stored without raising PropertyChanged, unlike ShowInWindow.
                alternativeViews = value;
            
            }
        }
        private bool alternativeViews = true;


        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        [WritableValue]
        [PropertyClassification(5, "Display type", new[] { "Specify Action" })]
        public FolderButtonType Type
        {
            get { return type; }
            set
            {
                // Type and SortIndex skip unchanged values, so repeating a value raises no
                // notification.
                if (type == value)
                    return;
                type = value;
                OnPropertyChanged("Type");
            }
        }

        /// <summary>
        /// Gets or sets the index of the sort.
        /// </summary>
        /// <value>The index of the sort.</value>
        [WritableValue]
        [PropertyClassification(6, "Sort index", new[] { "Specify Action" })]
        public int SortIndex
        {
            get { return sortIndex; }
            set
            {
                if (sortIndex == value)
                    return;
                sortIndex = value;
                OnPropertyChanged("SortIndex");
            }
        }
        public override string ToString()
        {
            // Returns the raw buttonText, which is null until ButtonText is set.
            return buttonText;
        }


        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local avoids a race where the last subscriber leaves
            // between the null check and the call.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
