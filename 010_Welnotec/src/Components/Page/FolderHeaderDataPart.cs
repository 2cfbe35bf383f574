using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;

namespace Welnotec.Components.Page
{
    /// <summary>
    /// Folder header settings; the notification group matters only when updating by notifications.
    /// </summary>
    public class FolderHeaderDataPart : SilverPart
    {
        /// <summary>
        /// Shown only while UseBusToUpdate is true, and keeps its value when hidden.
        /// </summary>
        private string busName = "SelectionBus";
        /// <summary>
        /// Gets or sets the name of the bus.
        /// </summary>
        /// <value>The name of the bus.</value>
        [PropertyHiddenByValue("UseBusToUpdate", false)]
        [WritableValue]
        [PropertyClassification(20, "Notification group", new[] { "Data Grid" })]
        public string BusName
        {
            get { return busName; }
            set
            {
                if (busName == value)
                    return;
                busName = value;
                OnPropertyChanged("BusName");
            }
        }

        /// <summary>
        /// Off by default, which hides the notification group setting.
        /// </summary>
        private bool useBus = false;
        /// <summary>
        /// Gets or sets a value indicating whether [use bus to update].
        /// </summary>
        /// <value><c>true</c> if [use bus to update]; otherwise, <c>false</c>.</value>
        [WritableValue]
        [PropertyClassification(10, "Use notifications to update", new[] { "Data Grid" })]
        public bool UseBusToUpdate
        {
            get { return useBus; }
            set
            {
                if (useBus == value)
                    return;
                useBus = value;
                OnPropertyChanged("UseBusToUpdate");
            }
        }

        /// <summary>
        /// Actions are shown by default.
        /// </summary>
        private bool showActions = true;
        /// <summary>
        /// Gets or sets a value indicating whether [show actions].
        /// </summary>
        /// <value><c>true</c> if [show actions]; otherwise, <c>false</c>.</value>
        [WritableValue]
        [PropertyClassification(0, "Show Actions", new[] { "Folder Header Data Settings" })]
        public bool ShowActions
        {
            get { return showActions; }
            set
            {
                if (showActions == value)
                    return;
                showActions = value;
                OnPropertyChanged("ShowActions");
            }
        }

        /// <summary>
        /// When true, the part is not shown for a folder that has no header data.
        /// </summary>
        private bool noHeaderData = false;
        /// <summary>
        /// Gets or sets a value indicating whether [no header data].
        /// </summary>
        /// <value><c>true</c> if [no header data]; otherwise, <c>false</c>.</value>
        [WritableValue]
        [PropertyClassification(1, "Don't Show For No Header Data", new[] { "Folder Header Data Settings" })]
        public bool NoHeaderData
        {
            get { return noHeaderData; }
            set
            {
                if (noHeaderData == value)
                    return;
                noHeaderData = value;
                OnPropertyChanged("NoHeaderData");
            }
        }
    }
}
