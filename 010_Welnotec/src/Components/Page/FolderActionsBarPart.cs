using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;

namespace Welnotec.Components.Page
{
    /// <summary>
    /// Settings for a bar of folder action buttons.
    /// </summary>
    public class FolderActionsBarPart : SilverPart
    {
        /// <summary>
        /// The "All" button is shown unless turned off.
        /// </summary>
        private bool showAllButton = true;
        /// <summary>
        /// Gets or sets a value indicating whether [show all button].
        /// </summary>
        /// <value><c>true</c> if [show all button]; otherwise, <c>false</c>.</value>
        [WritableValue]
        [PropertyClassification(10, "Show 'All' button", new[] { "Display Info" })]
        public bool ShowAllButton
        {
            get { return showAllButton; }
            set
            {
                // Skips the notification when the value does not change.
                if (showAllButton == value)
                    return;
                showAllButton = value;
                OnPropertyChanged("ShowAllButton");
            }
        }


        /// <summary>
        /// Off by default; while off, the filter list stays hidden and the minimum counts are
        /// shown.
        /// </summary>
        private bool filterActions = false;
        /// <summary>
        /// Gets or sets a value indicating whether [filter actions].
        /// </summary>
        /// <value><c>true</c> if [filter actions]; otherwise, <c>false</c>.</value>
        [WritableValue]
        [PropertyClassification(20, "Filter actions", new[] { "Display Info" })]
        public bool FilterActions
        {
            get { return filterActions; }
            set
            {
                if (filterActions == value)
                    return;
                filterActions = value;
                OnPropertyChanged("FilterActions");
            }
        }

        /// <summary>
        /// May be null, both by default and when cleared, so readers must check before use.
        /// </summary>
        private ActionButtonOverride[] actionFilters = null;
        /// <summary>
        /// Gets or sets the action filters.
        /// </summary>
        /// <value>The action filters.</value>
        [PropertyHiddenByValue("FilterActions", false, true)]
        [WritableValue]
        [PropertyClassification(30, "Action filters", new[] { "Display Info" })]
        public ActionButtonOverride[] ActionFilters
        {
            get { return actionFilters; }
            set
            {
                actionFilters = value;
                OnPropertyChanged("ActionFilters");
            }
        }


        /// <summary>
        /// Shown only while FilterActions is false; no range is enforced, so zero or negative
        /// values are stored as given.
        /// </summary>
        private int minPrimaryActions;
        /// <summary>
        /// Gets or sets the min primary actions.
        /// </summary>
        /// <value>The min primary actions.</value>
        [WritableValue]
        [PropertyHiddenByValue("FilterActions", true, true)]
        [PropertyClassification(31, "Minimum Number of Primary Actions", new[] { "Display Info" })]
        public int MinPrimaryActions
        {
            get { return minPrimaryActions; }
            set
            {
                minPrimaryActions = value;
                OnPropertyChanged("MinPrimaryActions");
            }
        }

        /// <summary>
        /// Same rules as MinPrimaryActions: visible only without filtering, and any int is
        /// accepted.
        /// </summary>
        private int minSecondaryActions;
        /// <summary>
        /// Gets or sets the min secondary actions.
        /// </summary>
        /// <value>The min secondary actions.</value>
        [WritableValue]
        [PropertyHiddenByValue("FilterActions", true, true)]
        [PropertyClassification(32, "Minimum Number of Secondary Actions", new[] { "Display Info" })]
        public int MinSecondaryActions
        {
            get { return minSecondaryActions; }
            set
            {
                minSecondaryActions = value;
                OnPropertyChanged("MinSecondaryActions");
            }
        }
    }
}
