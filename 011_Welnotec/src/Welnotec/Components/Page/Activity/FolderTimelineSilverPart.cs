/*
 * Holds two designer-editable display flags for a timeline part. Each setter stores the value and
 * then raises a change notification under the property's own name.
 */
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;

namespace Welnotec.Components.Page.Activity
{
    public class FolderTimelineSilverPart : SilverPart
    {
        private bool datainreverseOrder;
        private bool showPendingAssignments;

        /// <summary>
        /// Both flags start as false. The setter notifies on every assignment, even when the value
        /// is unchanged.
        /// </summary>
        [PropertyClassification(0, "Show Data In Reverse Order", new string[] { "Data Display" })]
        [WritableValue]
        public bool ShowDataInReverseOrder
        {
            get
            {
                return datainreverseOrder;
            }
            set
            {
                datainreverseOrder = value;
                OnPropertyChanged("ShowDataInReverseOrder");
            }
        }

        /// <summary>
        /// Its classification index of 1 places it after ShowDataInReverseOrder in the same Data
        /// Display group.
        /// </summary>
        [PropertyClassification(1, "Show Pending Assignments", new string[] { "Data Display" })]
        [WritableValue]
        public bool ShowPendingAssignments
        {
            get
            {
                return showPendingAssignments;
            }
            set
            {
                showPendingAssignments = value;
                OnPropertyChanged("ShowPendingAssignments");
            }
        }
    }
}
