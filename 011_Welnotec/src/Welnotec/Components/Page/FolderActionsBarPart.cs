/*
 * Holds display settings for an actions bar part: whether an 'All' button shows, whether actions
 * are filtered, the list of ActionButtonOverride filters, and minimum counts of primary and
 * secondary actions. ActionFilters and the two minimum counts carry PropertyHiddenByValue
 * attributes keyed on FilterActions, so that flag decides which of them the designer offers.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using Decisions.Silverlight.UI.Controls;

namespace Welnotec.Components.Page
{
    public class FolderActionsBarPart : SilverPart
    {
        private bool showAllButton = true;

        [WritableValue]
        [PropertyClassification(10, "Show 'All' button", new string[] { "Display Info" })]
        public bool ShowAllButton
        {
            get
            {
                return showAllButton;
            }

            set
            {
                // The two boolean setters skip equal values. ActionFilters and the minimum counts
                // below raise the change event on every assignment.
                if (showAllButton == value)
                    return;
                showAllButton = value;
                OnPropertyChanged(nameof(ShowAllButton));
            }
        }

        private bool filterActions = false;
        [PropertyClassification(20, "Filter actions", new string[] { "Display Info" })]
        [WritableValue]
        public bool FilterActions
        {
            get
            {
                return filterActions;
            }

            set
            {
                if (filterActions == value)
                    return;
                filterActions = value;
                OnPropertyChanged(nameof(FilterActions));
            }
        }

        /// <summary>
        /// Starts as null, and the getter passes null through unchanged, so readers must handle a
        /// missing filter list.
        /// </summary>
        private ActionButtonOverride[] actionFilters = null;
        [WritableValue]
        [PropertyClassification(30, "Action filters", new string[] { "Display Info" })]
        [PropertyHiddenByValue("FilterActions", false, true)]
        public ActionButtonOverride[] ActionFilters
        {
            get
            {
                return actionFilters;
            }

            set
            {
                actionFilters = value;
                OnPropertyChanged("ActionFilters");
            }
        }

        /// <summary>
        /// No range check is made: zero or negative counts are stored as given.
        /// </summary>
        private int minPrimaryActions;
        [PropertyClassification(31, "Minimum Number of Primary Actions", new string[] { "Display Info" })]
        [PropertyHiddenByValue("FilterActions", true , true)]
        [WritableValue]
        public int MinPrimaryActions
        {
            get
            {
                return minPrimaryActions;
            }

            set
            {
                minPrimaryActions = value;
                OnPropertyChanged("MinPrimaryActions");
            }
        }

        private int minSecondaryActions;
        [PropertyHiddenByValue("FilterActions", true, true)]
        [WritableValue]
        [PropertyClassification(32, "Minimum Number of Secondary Actions", new string[] { "Display Info" })]
        public int MinSecondaryActions
        {
            get
            {
                return minSecondaryActions;
            }

            set
            {
                minSecondaryActions = value;
                OnPropertyChanged("MinSecondaryActions");
            }
        }
    }
}
