/*
 * A page part that shows a stored image, exports itself for printing and reports element usages
 * through that image. Export builds an ExportImage sized in pixels from the requested width and
 * height. Export and GetElementUsages both return null when no image is set. ImageSource is a
 * separate setting kept alongside the image.
 */
using TorveNor;
using TorveNor.Design;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Page;
using TorveNor.Design.Page.Layouts;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer.Services.Image;

namespace Welnotec.Components.Page
{
    public class ImagePart : Decisions.Silverlight.UI.Controls.SilverPart, IPrintExport, TorveNor.Design.IElementLinkProvider
    {
        private ImageInfo image;
        [WritableValue]
        [PropertyClassification(2, "Image", "Component Settings")]
        public ImageInfo Image
        {
            get { return this.image; }
            set
            {
                this.image = value;
                this.OnPropertyChanged("Image");
            }
        }

        #region IPrintExport Members

        public TorveNor.Design.Page.Layouts.ExportElement Export(TorveNor.Design.Page.PrintExportContext context)
        {
            // With no image there is nothing to print, so null is returned instead of an empty
            // element.
            if ( this.image == null )
                return null;

            ExportImage export = new ExportImage();
            export.Image = this.image;
            // The int cast drops any fraction. For example, a requested width of 120.7 gives
            // PixelWidth 120, while Width below keeps 120.7.
            export.PixelWidth = (int)this.RequestedWidth;
            export.PixelHeight = (int)this.RequestedHeight;
            export.Width = new ExportDimension( ExportDimensionType.Pixel, RequestedWidth );
            export.Height = new ExportDimension( ExportDimensionType.Pixel, RequestedHeight );
            return export;
        }

        #endregion

        public ElementUsageData[] GetElementUsages()
        {
            // Returns null rather than an empty array when no image is set.
            if(Image == null)
                return null;

            return Image.GetElementUsages();
        }

        private ImageSource imageSource;
        [PropertyClassification( 0, "Image Source", "Image" )]
        [WritableValue]
        public ImageSource ImageSource
        {
            get { return imageSource; }
            set
            {
                imageSource = value;
                OnPropertyChanged( "ImageSource" );
            }
        }
    }
}
