/*
 * Configures an actions bar form component. The settings cover whether an "All" button is shown,
 * whether actions are filtered through a list of ActionButtonOverride entries, the minimum counts
 * of primary and secondary actions, and an optional default action. The visibility attributes key
 * ActionFilters and the two minimums to FilterActions with opposite first values.
 * DefaultActionButtonInfo holds the default action as a category and a name and formats them for
 * display.
 */
using System;
using TorveNor.Design.ConfigurationStorage.Attributes;
using Decisions.Forms.Types;
using TorveNor.Design.Properties;
using Decisions.Silverlight.UI.Forms;
using System.ComponentModel;
using Decisions.Forms.Design;
using TorveNor.Design.Form;

namespace Welnotec.Components.Page
{
    public class ActionsBar : SilverFormComponentBase
    {
        #region All button

        /// <summary>
        /// The "All" button is on by default, while filtering and the default action start off.
        /// </summary>
        private bool showAllButton = true;
        [PropertyClassification(10, "Show 'All' button", new[] { "Display Info" })]
        [WritableValue]
        public bool ShowAllButton { 
            get {
                return showAllButton;
            }
            set {
                if (showAllButton == value)
                    return;
                showAllButton = value;
                OnPropertyChanged("ShowAllButton");
            }
        }
        #endregion

        #region FilterActions
        private bool filterActions =false;
        [PropertyClassification(20, "Filter actions", new[] { "Display Info" })]
        [WritableValue]
        public bool FilterActions { 
            get {
                return filterActions;
            }
            set {
                if (filterActions == value)
                    return;
                filterActions = value;
                OnPropertyChanged("FilterActions");
            }
        }


        private ActionButtonOverride[] actionFilters = null;
        [WritableValue]
        [PropertyClassification(30, "Action filters", new[] { "Display Info" })]
        [PropertyHiddenByValue("FilterActions", false, true)]
        public ActionButtonOverride[] ActionFilters {
            get {
                return actionFilters;
            }
            set 
            {
                // There is no equality check, so every assignment, including null, raises
                // ActionFilters change.
                actionFilters = value;
                OnPropertyChanged("ActionFilters");
            }
        }
        #endregion

        #region MinPrimaryActions
        private int minPrimaryActions = 0;
        [WritableValue]
        [PropertyHiddenByValue("FilterActions", true, true)]
        [PropertyClassification(31, "Minimum Number of Primary Actions", new[] { "Display Info" })]
        public int MinPrimaryActions
        {
            get
            {
                return minPrimaryActions;
            }
            set
            {
                // No range check is made, so negative counts are stored, and each assignment
                // notifies even when the value is unchanged.
                minPrimaryActions= value;
                OnPropertyChanged("MinPrimaryActions");
            }
        }
        #endregion

        #region MinSecondaryActions
        private int minSecondaryActions = 0;
        [WritableValue]
        [PropertyHiddenByValue("FilterActions", true, true)]
        [PropertyClassification(32, "Minimum Number of Secondary Actions", new[] { "Display Info" })]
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
        #endregion

        #region Default Action
        private bool hasDefaultAction = false;
        [WritableValue]
        [PropertyClassification(10, "Has Default Action", new[] { "Default Action" })]
        public bool HasDefaultAction {
            get {
                return hasDefaultAction;
            }
            set {
                // Unlike the other setters in this class, these two go through the base
                // ChangeProperty instead of comparing and notifying by hand.
                this.ChangeProperty(ref hasDefaultAction, value, "HasDefaultAction");
            }
        }

        /// <summary>
        /// Starts as null and stays null until assigned, even when HasDefaultAction is turned on.
        /// </summary>
        private DefaultActionButtonInfo defaultAction = null;
        [PropertyHiddenByValue("HasDefaultAction", false, true)]
        [WritableValue]
        [PropertyClassification(20, "Default Action", new[] { "Default Action" })]
        public DefaultActionButtonInfo DefaultAction 
        {
            get {
                return defaultAction;
            }
            set {
                this.ChangeProperty(ref defaultAction, value, "DefaultAction");
            }
        }
        #endregion
    }

    [Writable]
    public sealed class DefaultActionButtonInfo 
    {
        [WritableValue]
        public string Category { get; set; }
        [WritableValue]
        public string Name { get; set; }


        public override string ToString()
        {
            // Example: Category "Orders" and Name "Approve" give "Orders.Approve". A blank or
            // whitespace category drops the prefix and dot. A blank name gives "{No Action
            // Selected}", so "Orders" alone yields "Orders.{No Action Selected}".
            return (string.IsNullOrWhiteSpace(this.Category) ? string.Empty : string.Format("{0}.",this.Category)) + (string.IsNullOrWhiteSpace(this.Name)?"{No Action Selected}":this.Name); 
        }
    }
}
