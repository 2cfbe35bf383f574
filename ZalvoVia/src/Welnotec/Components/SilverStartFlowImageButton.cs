/*
 * Declares a start-flow button that holds an image as raw bytes, editable in the designer and
 * raising a change notification on every assignment.
 */
using System.Windows;
using Decisions.Silverlight.UI.Controls;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;

namespace Welnotec.Components {
    public class SilverStartFlowImageButton : BaseStartFlowButton<object> {
        private byte[] image;
        
        [WritableValue]        
        [PropertyClassification(1, "Image", "Common")]
        public byte[] Image {
            get { return image; }
            set {
                // Stores the array reference as given, including null, with no copy or check.
                image = value;
                OnPropertyChanged("Image");
            }
        }
    }
}
