/*
 * Designer model for an open-URL button shown as an image. It adds one ImageInfo property kept in
 * a field, and its setter raises a change notice so the designer can refresh.
 */
using Decisions.Silverlight.UI.Core;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Services.Image;
using TorveNor.Utilities.validation.Rules;

namespace Welnotec.Components.OpenURLComponents
{
    public class SilverImageButtonOpenURL : BaseOpenURL<object>
    {
        private ImageInfo imageInfo;
        [WritableValue]
        [PropertyClassification(1, "Image", new[] { "Common" })]
        public ImageInfo ImageInfo
        {
            get { return imageInfo; }
            set { imageInfo = value; OnPropertyChanged("ImageInfo"); }
        }
    }
}
