/*
 * Configures an actions bar form component. It sets whether an 'All' button shows, whether actions
 * are filtered through a list of ActionButtonOverride entries or bounded by minimum primary and
 * secondary counts, and an optional default action described by DefaultActionButtonInfo. Setters
 * raise change notifications through the base class's OnPropertyChanged or ChangeProperty.
 */
using Decisions.Silverlight.UI.Forms;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Form;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Utilities;
using System;

namespace Welnotec.Components.Page
{
    public class ActionsBar : SilverFormComponentBase
    {


        [WritableValue]
        [PropertyClassification(10, "Show 'All' button", "Display Info")]
        public bool ShowAllButton
        {
            get { return showAllButton; }
            set
            {
                // The boolean setters skip notification when the value is unchanged.
                if (showAllButton == value) return;
                showAllButton = value;
                OnPropertyChanged("ShowAllButton");
            }
        }

        [PropertyClassification(20, "Filter actions", "Display Info")]
        [WritableValue]
        public bool FilterActions
        {
            get { return filterActions; }
            set
            {
                if (filterActions == value) return;
                filterActions = value;
                OnPropertyChanged("FilterActions");
            }
        }

        /// <summary>
        /// The array is stored as given, with no equality check, so each assignment raises
        /// ActionFilters even when the same reference is set again. It starts as null, so readers
        /// may get no list at all.
        /// </summary>
        [PropertyClassification(30, "Action filters", "Display Info")]
        [WritableValue]
        [PropertyHiddenByValue("FilterActions", false)]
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
        /// The two minimum-count properties name FilterActions with true in PropertyHiddenByValue,
        /// the opposite of ActionFilters. Their setters accept any int, including negatives, and
        /// notify on every assignment.
        /// </summary>
        [WritableValue]
        [PropertyClassification(31, "Minimum Number of Primary Actions", "Display Info")]
        [PropertyHiddenByValue("FilterActions", true)]
        public int MinPrimaryActions {
            get { return minPrimaryActions; }
            set { 
                minPrimaryActions = value;
                OnPropertyChanged("MinPrimaryActions");
            }
        }

        [WritableValue]
        [PropertyClassification(32, "Minimum Number of Secondary Actions", "Display Info")]
        [PropertyHiddenByValue("FilterActions", true)]
        public int MinSecondaryActions {
            get { return minSecondaryActions; }
            set {
                minSecondaryActions = value;
                OnPropertyChanged("MinSecondaryActions");
            }
        }
        /// <summary>
        /// These two properties call the base class's ChangeProperty with a ref to the backing
        /// field instead of the hand-written compare-and-notify pattern used above.
        /// </summary>
        [WritableValue]
        [PropertyClassification(10, "Has Default Action", "Default Action")]
        public bool HasDefaultAction {
            get { return hasDefaultAction; }
            set { ChangeProperty(ref hasDefaultAction, value, "HasDefaultAction"); }
        }

        [WritableValue]
        [PropertyClassification(20, "Default Action", "Default Action")]
        [PropertyHiddenByValue("HasDefaultAction", false)]
        public DefaultActionButtonInfo DefaultAction {
            get { return defaultAction; }
            set { ChangeProperty(ref defaultAction, value, "DefaultAction"); }

        }


        /// <summary>
        /// Defaults are the 'All' button shown, filtering and the default action off, both minimums
        /// 0, and no filter array or default action object.
        /// </summary>
        private bool showAllButton = true;
        private bool filterActions = false;
        private ActionButtonOverride[] actionFilters = null;
        private int minPrimaryActions = 0;
        private int minSecondaryActions = 0;
        private bool hasDefaultAction = false;
        private DefaultActionButtonInfo defaultAction = null;
    }
}
