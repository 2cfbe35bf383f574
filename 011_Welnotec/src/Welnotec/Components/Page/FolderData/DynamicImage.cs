/*
 * Stores settings for an image part driven by data. DataName names the data item, and each
 * ImageValuePair pairs a ValueToMatch text with the image bytes for that value. Only DynamicImage
 * raises change notifications; ImageValuePair just holds its two values.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using Decisions.Silverlight.UI.Controls;

namespace Welnotec.Components.Page.FolderData
{
    public class DynamicImage : SilverPart
    {
        private string dataName = string.Empty;
        /// <summary>
        /// Stays null until pairs are assigned, because the getter does not substitute an empty
        /// array.
        /// </summary>
        private ImageValuePair[] imageValuePairs;

        [PropertyClassification(0, "Data Name", new string[] { "Data Settings" })]
        [WritableValue]
        public string DataName
        {
            get
            {
                return dataName;
            }

            set
            {
                dataName = value;
                OnPropertyChanged("DataName");
            }
        }

        [WritableValue]
        public ImageValuePair[] ImageValuePairs
        {
            get
            {
                return imageValuePairs;
            }

            set
            {
                imageValuePairs = value;
                OnPropertyChanged("ImageValuePairs");
            }
        }
    }

    [Writable]
    public class ImageValuePair
    {
        private string valueToMatch;
        private byte[] imageData;

        [WritableValue]
        public string ValueToMatch
        {
            get { return this.valueToMatch; }
            set { this.valueToMatch = value; }
        }

        /// <summary>
        /// Holds the raw bytes chosen through the image file picker.
        /// </summary>
        [FileContentPickerEditor(FileType.Image)]
        [PropertyClassification(1, "Pick Image", new string[] { "Image" })]
        [WritableValue]
        public byte[] ImageData
        {
            get { return this.imageData; }
            set { this.imageData = value; }
        }
    }
}
