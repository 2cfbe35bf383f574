/*
 * Extends the shared folder-data settings with three display options for a rich text part: a wrap
 * flag, a full-view button flag and that button's text.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using Decisions.Silverlight.UI.Controls;

namespace Welnotec.Components.Page.FolderData
{
    public class FolderDataRichTextBoxPart : FolderDataSilverPart
    {
        private bool showButton = false;
        /// <summary>
        /// Default caption used until ButtonText is set; the button itself is off by default.
        /// </summary>
        private string buttonText = "Show control full screen";
        private bool wrapping;

        /// <summary>
        /// Orders 3 to 5 place these entries after the inherited DataName, CanBeDeleted and
        /// IsReadOnly entries (orders 0 to 2) in the same 'Data Settings' category.
        /// </summary>
        [WritableValue]
        [PropertyClassification(4, "Show Full View Button", new string[] { "Data Settings" })]
        public bool ShowButton
        {
            get { return showButton; }
            set { showButton = value; OnPropertyChanged("ShowButton"); }
        }

        [PropertyClassification(5, "Button Text", new string[] { "Data Settings" })]
        [WritableValue]
        public string ButtonText
        {
            get { return buttonText; }
            set { buttonText = value; OnPropertyChanged("ButtonText"); }
        }

        [WritableValue]
        [PropertyClassification(3, "Wrapping", new string[] { "Data Settings" })]
        public bool Wrapping
        {
            get { return wrapping; }
            set { wrapping = value; OnPropertyChanged("Wrapping"); }
        }
    }
}
