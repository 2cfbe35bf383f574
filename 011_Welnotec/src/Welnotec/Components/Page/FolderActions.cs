/*
 * Describes the settings of a folder-actions part: how actions are searched for (a single search
 * text, a SearchType, or a list of SearchMultipleAction entries), whether the part hides when
 * there are no actions, and which button style it uses. Several properties carry
 * PropertyHiddenByValue attributes keyed on SearchType and SearchMore, so which settings the
 * designer shows depends on those two values. SearchMultipleAction is a small item type with
 * change notification, edited inside the SearchMultipleActions array.
 */
using TorveNor;
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer.Actions;
using Welnotec.Components.Page.Components;
using System;
using System.ComponentModel;

namespace Welnotec.Components.Page
{
    public class FolderActions : SilverPart
    {
        private string searchText;
        private ActionSearchType searchType;
        private SearchMultipleAction[] searchMultipleActions;


        /// <summary>
        /// The attribute refers to SearchMore by its string name, so renaming SearchMore or
        /// SearchType means updating this text and the similar attribute texts below.
        /// </summary>
        [PropertyClassification(0, "Search Action Text", new string[] { "Folder Action Settings" })]
        [WritableValue]
        [PropertyHiddenByValue("SearchMore", false, false)]
        public string SearchText
        {
            get
            {
                return searchText;
            }

            set
            {
                // Raises the change event on every assignment, even when the value is unchanged.
                // The name is a literal and must stay equal to the property name, unlike the
                // nameof form used elsewhere.
                searchText = value;
                OnPropertyChanged("SearchText");
            }
        }

        [PropertyClassification(1, "Search Type", new string[] { "Folder Action Settings" })]
        [WritableValue]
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

        [PropertyClassification(4, "Search Multiple Actions", new string[] { "Folder Action Settings" })]
        [PropertyHiddenByValue("SearchMore", false, true)]
        [WritableValue]
        [PropertyHiddenByValue("SearchType", ActionSearchType.Category, false)]
        public SearchMultipleAction[] SearchMultipleActions
        {
            // A null backing field is read as a new empty array on each call, so callers can
            // enumerate without a null check. Items written into that returned array are not
            // stored; assign a whole array through the setter instead.
            get
            {
                if (searchMultipleActions != null) return searchMultipleActions;
                else return new SearchMultipleAction[0]; 
            }

            set
            {
                searchMultipleActions = value;
                OnPropertyChanged("SearchMultipleActions");
            }
        }

        private bool searchMore = false;
        [WritableValue]
        [PropertyClassification(3, "Search for More", new string[] { "Folder Action Settings" })]
        [PropertyHiddenByValue("SearchType", ActionSearchType.Action, true)]
        public bool SearchMore
        {
            get
            {
                return searchMore;
            }

            set
            {
                searchMore = value;
                OnPropertyChanged("SearchMore");
            }
        }


        [PropertyHiddenByValue("SearchType", TorveNor.ServiceLayer.Actions.ActionSearchType.Action, true)]
        [PropertyClassification(2, "Short Action Name", new string[] { "Folder Action Settings" })]
        [WritableValue]
        [PropertyHiddenByValue("SearchMore", true, true)]
        public string ShortActionName { get; set; }

        [PropertyClassification(2, "Hide When No Actions", new string[] { "Folder Action Settings" })]
        [WritableValue]
        public bool HideForNoActions { get; set; }

        [WritableValue]
        [PropertyClassification(0, "Select Button Type", new string[] { "Component Settings" })]
        public Components.ButtonType SelectedButtonType
        {
            get
            {
                return selectedButtonType;

            }

            set
            {
                selectedButtonType = value;
            }
        }

        /// <summary>
        /// Defaults to ButtonType.Button when nothing has been configured.
        /// </summary>
        private ButtonType selectedButtonType = ButtonType.Button;
    }

    /// <summary>
    /// Item type for SearchMultipleActions. It carries a RequiredProperty rule on SearchTextProp
    /// with the message 'Search Text is required' and raises its own PropertyChanged events.
    /// </summary>
    [ValidationRules]
    [Writable]
    public class SearchMultipleAction : INotifyPropertyChanged
    {
        private string searchTextProp;
        private string searchActionName;

        [RequiredProperty("Search Text is required")]
        [PropertyClassification(0, "SearchText", new string[] { "Information" })]
        [WritableValue]
        public string SearchTextProp
        {
            get
            {
                // Null is read as an empty string, so ToString never returns null.
                if (searchTextProp != null) return searchTextProp;
                else return "";
            }
            set
            {
                searchTextProp = value;
                OnPropertyChanged("SearchTextProp");
            }
        }

        [WritableValue]
        [PropertyClassification(1, "Display Name", new string[] { "Information" })]
        public string SearchActionName
        {
            get
            {
                return searchActionName;

            }
            set
            {
                searchActionName = value;
                OnPropertyChanged("SearchActionName");
            }
        }

        public override string ToString()
        {
            return SearchTextProp;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // Raises the event only when a handler is attached; with no subscribers, a property
            // change is silent.
            if (PropertyChanged != null) 
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
