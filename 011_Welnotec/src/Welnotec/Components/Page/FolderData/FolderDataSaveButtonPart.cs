/*
 * Stores a single Text setting for a folder-data save button; it starts as null, and every
 * assignment raises a change notification.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using Decisions.Silverlight.UI.Controls;

namespace Welnotec.Components.Page.FolderData
{
    public class FolderDataSaveButtonPart : SilverPart
    {
        private string text;

        [WritableValue]
        [PropertyClassification(0, "Text", new string[] { "Button Settings" })]
        public string Text
        {
            get { return text; }
            set { text = value; OnPropertyChanged("Text"); }
        }
    }
}
