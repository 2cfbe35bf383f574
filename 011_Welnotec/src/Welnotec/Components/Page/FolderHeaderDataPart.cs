/*
 * Keeps four designer settings for a folder header part: whether updates arrive through
 * notifications, which notification group to use, whether actions are shown, and whether the part
 * is skipped when there is no header data. Each setter returns early when the new value equals the
 * stored one, so change notifications fire only on real changes.
 */
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;

namespace Welnotec.Components.Page
{
    public class FolderHeaderDataPart : SilverPart
    {
        /// <summary>
        /// The defaults are group name SelectionBus, notifications off, actions shown, and the
        /// no-header-data option off.
        /// </summary>
        private string busName = "SelectionBus";
        private bool useBus = false;
        private bool showActions = true;
        private bool noHeaderData = false;

        [PropertyClassification(10, "Use notifications to update", new string[] { "Data Grid" })]
        [WritableValue]
        public bool UseBusToUpdate
        {
            get
            {
                return useBus;
            }
            set
            {
                if (useBus == value) return;
                useBus = value;
                OnPropertyChanged("UseBusToUpdate");
            }
        }

        /// <summary>
        /// An attribute ties its visibility in the editor to the value of UseBusToUpdate. The group
        /// name is compared with ordinal string equality before it is stored.
        /// </summary>
        [PropertyClassification(20, "Notification group", new string[] { "Data Grid" })]
        [PropertyHiddenByValue("UseBusToUpdate", false)]
        [WritableValue]
        public string BusName
        {
            get
            {
                return busName;
            }
            set
            {
                if (busName == value) return;
                busName = value;
                OnPropertyChanged("BusName");
            }
        }

        [PropertyClassification(0, "Show Actions", new string[] { "Folder Header Data Settings" })]
        [WritableValue]
        public bool ShowActions
        {
            get
            {
                return showActions;
            }
            set
            {
                if (showActions == value) return;
                showActions = value;
                OnPropertyChanged("ShowActions");
            }
        }

        [WritableValue]
        [PropertyClassification(1, "Don't Show For No Header Data", new string[] { "Folder Header Data Settings" })]
        public bool NoHeaderData
        {
            get { return noHeaderData; }
            set {
                if (noHeaderData == value) return;
                noHeaderData = value;
                OnPropertyChanged("NoHeaderData");
            }
        }
    }
}
