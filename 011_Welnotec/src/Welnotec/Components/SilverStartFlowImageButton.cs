/*
 * Start-flow button that shows an image, holding its raw bytes in Image and raising a change
 * notice on every assignment.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Utilities;
using TorveNor.Utilities.Internationalization;
using TorveNor.Utilities.Internationalization.Messages;
using TorveNor.Utilities.validation.Rules;

namespace Welnotec.Components
{
	public class SilverStartFlowImageButton : BaseStartFlowButton<object>
    {
        private byte[] image;
        [WritableValue]
        [PropertyClassification( 1, "Image", new[] { "Common" })]
        public byte[] Image
        {
            get { return this.image; }
            set
            {
                // The array reference is kept as given, without copying.
                this.image = value;
                this.OnPropertyChanged("Image");
            }
        }
	}
}
