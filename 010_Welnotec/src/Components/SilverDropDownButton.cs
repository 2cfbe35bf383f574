/*
 * Holds the settings of a drop-down button: an array of outcome names and a text for its top. Each
 * setter stores the value, null included, and raises a change notification.
 */
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor;

namespace Welnotec.Components
{
    public sealed class SilverDropDownButton : ContentBase<object>
    {
        /// <summary>
        /// Stored as given, with no check for null, empty or duplicate names.
        /// </summary>
        private string[] items;
        [PropertyClassification(1, "Outcome Names", new string[] { "Data" })]
        [WritableValue]
        public string[] Items
        {
            get => items;
            set
            {
                items = value;
                OnPropertyChanged(nameof(Items));
            }
        }

        private string textAtTop;
        [PropertyClassification(2, "Specify Text At Top", new string[] { "Data" })]
        [WritableValue]
        public string TextAtTop
        {
            get => textAtTop;
            set
            {
                textAtTop = value;
                OnPropertyChanged(nameof(TextAtTop));
            }
        }
    }
}
