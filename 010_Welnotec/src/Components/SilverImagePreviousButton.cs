/*
 * Previous-step button shown as an image, with one ImageInfo setting stored as given.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Image;

namespace Welnotec.Components
{
    public sealed class SilverImagePreviousButton : BasePreviousButton<object>
    {
        private ImageInfo imageInfo = null;

        [WritableValue]
        [PropertyClassification(1, "Image", new string[] { "Common" })]
        public ImageInfo ImageInfo
        {
            get
            {
                return this.imageInfo;
            }
            set
            {
                // Null is accepted, and the notification fires on every write, even when the same
                // value is assigned again.
                this.imageInfo = value;
                OnPropertyChanged("ImageInfo");
            }
        }
    }
}
