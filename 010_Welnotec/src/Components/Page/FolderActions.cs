/*
 * Holds designer-editable settings for a folder actions part: how actions are searched
 * (SearchType, SearchText, SearchMore, ShortActionName and a list of SearchMultipleAction
 * entries), whether the part hides when there are no actions, and which button type it uses.
 * SearchMultipleAction is the element type of that list and raises its own PropertyChanged events,
 * while FolderActions uses the inherited OnPropertyChanged. Several properties carry
 * PropertyHiddenByValue attributes that name SearchType or SearchMore, which links those settings
 * to one another in the property editor.
 */
using Decisions.Silverlight.UI.Controls;
using TorveNor;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer.Actions;
using System;
using System.ComponentModel;
using Welnotec.Components.Page.Components;

namespace Welnotec.Components.Page
{
    /// <summary>
    /// Folder actions settings
    /// </summary>
    public class FolderActions : SilverPart
    {
        /// <summary>
        /// Backing fields; searchTypeFlowName backs ShortActionName rather than a property of its
        /// own name.
        /// </summary>
        private string searchText;
        private ActionSearchType searchType;
        private SearchMultipleAction[] searchMultipleActions;
        private string searchTypeFlowName;
        private bool hideForNoActions;

        /// <summary>
        /// Gets or sets the search text.
        /// </summary>
        /// <value>The search text.</value>
        [PropertyClassification(0, "Search Action Text", new[] { "Folder Action Settings" })]
        [PropertyHiddenByValue("SearchMore", false)]
        [WritableValue]
        public string SearchText
        {
            get
            {
                return searchText;
            }
            set
            {
                // There is no equality check, so assigning the current value still raises a
                // SearchText change notification.
                searchText = value;
                OnPropertyChanged("SearchText");
            }
        }
        /// <summary>
        /// Gets or sets the type of the search.
        /// </summary>
        /// <value>The type of the search.</value>
        [WritableValue]
        [PropertyClassification(1, "Search Type", new[] { "Folder Action Settings" })]
        public ActionSearchType SearchType
        {
            get
            {
                return searchType;
            }
            set
            {
                searchType = value;
                OnPropertyChanged("SearchType");
            }
        }

        /// <summary>
        /// Gets or sets the search multiple actions.
        /// </summary>
        /// <value>The search multiple actions.</value>
        [PropertyHiddenByValue("SearchType", ActionSearchType.MultipleSearch)]
        [PropertyClassification(4, "Search Multiple Actions", new[] { "Folder Action Settings" })]
        [PropertyHiddenByValue("SearchMore", false, true)]
        [WritableValue]
        public SearchMultipleAction[] SearchMultipleActions
        {
            get
            {
                // When no array has been assigned, a new empty array is returned on each read, so
                // callers never see null. To store entries, assign an array through the setter.
                if (searchMultipleActions != null)
                    return searchMultipleActions;
                else return new SearchMultipleAction[0];
            }
            set
            {
                searchMultipleActions = value;
                OnPropertyChanged("SearchMultipleActions");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [search more].
        /// </summary>
        /// <value><c>true</c> if [search more]; otherwise, <c>false</c>.</value>
        [WritableValue]
        [PropertyClassification(3, "Search for More", new[] { "Folder Action Settings" })]
        [PropertyHiddenByValue("SearchType", ActionSearchType.ByActionName, true)]
        public bool SearchMore
        {
            // Reads the searchMore field declared further down, which starts as false.
            get { return searchMore; }
            set
            {
                searchMore = value;
                OnPropertyChanged("SearchMore");
            }
        }


        [PropertyHiddenByValue("SearchMore", true, true)]
        [PropertyClassification(2, "Short Action Name", new[] { "Folder Action Settings" })]
        [PropertyHiddenByValue("SearchType", ActionSearchType.ByActionName, true)]
        [WritableValue]
        public string ShortActionName
        {
            // Stores into searchTypeFlowName and, unlike the search properties above, raises no
            // PropertyChanged.
            get { return searchTypeFlowName; }
            set { searchTypeFlowName = value; }
        }



        [WritableValue]
        [PropertyClassification(2, "Hide When No Actions", new[] {"Folder Action Settings"})]
        public bool HideForNoActions
        {
            // Plain field access with no change notification; the value defaults to false.
            get { return hideForNoActions; }
            set { hideForNoActions = value; }
        }


        /// <summary>
        /// Search more status
        /// </summary>
        private bool searchMore = false;


        [WritableValue]
        [PropertyClassification(0, "Select Button Type", new[] { "Component Settings" })]
        public ButtonType SelectedButtonType
        {
            // Backed by _selectedButtonType, which starts as ButtonType.Button; the setter raises
            // no change notification.
            get { return _selectedButtonType; }
            set { _selectedButtonType = value; }
        }

        private ButtonType _selectedButtonType = ButtonType.Button;
    }




    /// <summary>
    /// One entry in FolderActions.SearchMultipleActions: a search text, marked required, plus a
    /// display name. It implements INotifyPropertyChanged itself rather than inheriting change
    /// notification.
    /// </summary>
    [Writable]
    [ValidationRules]
    public class SearchMultipleAction : INotifyPropertyChanged
    {
        private string _searchTextProp;
        private string _searchActionName;


        [RequiredProperty("Search Text is required")]
        [PropertyClassification(0, "SearchText", new[] { "Information" })]
        [WritableValue]
        public string SearchTextProp
        {
            // A null text reads as an empty string, so ToString and any other reader get a
            // non-null value.
            get { return _searchTextProp ?? ""; }
            set
            {
                _searchTextProp = value;
                this.OnPropertyChanged("SearchTextProp");
            }
        }

        [PropertyClassification(1, "Display Name", new[] { "Information" })]
        [WritableValue]
        public string SearchActionName
        {
            get { return _searchActionName; }
            set
            {
                _searchActionName = value;
                this.OnPropertyChanged("SearchActionName");
            }
        }

        public override String ToString()
        {
            return SearchTextProp;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

}
