/*
 * A SilverPart component that carries two writable settings: an ImageInfo under Component Settings
 * and an ImageSource under Image. Both setters store the value and then raise PropertyChanged with
 * the property's own name on every assignment, unchanged values included. Anything bound to either
 * property therefore sees each write.
 */
using System.ComponentModel;
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Services.Image;

namespace Welnotec.Components.Page
{
    public class ImagePart : SilverPart
    {
        #region Image Property

        private ImageInfo image;

        [PropertyClassification(2, "Image", new string[] { "Component Settings" })]
        [WritableValue]
        public ImageInfo Image
        {
            get
            {
                return image;
            }

            set
            {
                this.image = value;
                // This string must stay equal to the property name; if they differ, bindings on
                // Image get no updates.
                this.OnPropertyChanged("Image");
            }
        }

        #endregion

        #region ImageSource Property

        private ImageSource imageSource;

        [WritableValue]
        [PropertyClassification(0, "Image Source", new string[] {"Image"})]
        public ImageSource ImageSource
        {
            get
            {
                return imageSource;
            }
            set
            {
                imageSource = value;
                OnPropertyChanged("ImageSource");
            }
        }
        #endregion
    }
}
