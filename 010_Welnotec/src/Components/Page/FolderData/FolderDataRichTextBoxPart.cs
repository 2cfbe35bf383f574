using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;

namespace Welnotec.Components.Page.FolderData
{
    /// <summary>
    /// Rich text data field; its settings use order 3 to 5 so they follow the base class's 0 to 2.
    /// </summary>
    public class FolderDataRichTextBoxPart : FolderDataSilverPart
    {
        private bool showButton = false;
        /// <summary>
        /// Gets or sets a value indicating whether [show button].
        /// </summary>
        /// <value><c>true</c> if [show button]; otherwise, <c>false</c>.</value>
        [WritableValue]
        [PropertyClassification(4, "Show Full View Button", new[] { "Data Settings" })]
        public bool ShowButton
        {
            // Off by default, so the full view button is hidden unless turned on.
            get { return showButton; }
            set
            {
                showButton = value;
                OnPropertyChanged("ShowButton");
            }
        }

        /// <summary>
        /// Default label used when the full view button is shown.
        /// </summary>
        private string buttonText = "Show control full screen";

        /// <summary>
        /// Gets or sets the button text.
        /// </summary>
        /// <value>The button text.</value>
        [WritableValue]
        [PropertyClassification(5, "Button Text", new[] { "Data Settings" })]
        public string ButtonText
        {
            get { return buttonText; }
            set
            {
                buttonText = value;
                OnPropertyChanged("ButtonText");
            }
        }

        /// <summary>
        /// False by default.
        /// </summary>
        private bool wrapping;
        /// <summary>
        /// Gets or sets a value indicating whether [wrapping].
        /// </summary>
        /// <value>
        /// <c>true</c> if [wrapping]; otherwise, <c>false</c>.
        /// </value>
        [PropertyClassification(3, "Wrapping", new[] { "Data Settings" })]
        [WritableValue]
        public bool Wrapping
        {
            get { return wrapping; }
            set
            {
                wrapping = value;
                OnPropertyChanged("Wrapping");
            }
        }
    }
}
