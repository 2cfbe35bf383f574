/*
 * Designer settings for a save button part, holding only its Text caption.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using Decisions.Silverlight.UI.Controls;

namespace Welnotec.Components.Page.FolderData
{
    public class FolderDataSaveButtonPart : SilverPart
    {
        private string text;

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>The text.</value>
        [WritableValue]
        [PropertyClassification(0, "Text", new string[] { "Button Settings" })]
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                // Assigned without an equality check, so PropertyChanged is raised even when the
                // text is unchanged; text is null until set.
                text = value;
                OnPropertyChanged("Text");
            }
        }
    }
}
