/*
 * Extension methods that turn an ImageInfo into bytes or into an Image's source. Both methods
 * choose how to get the picture from ImageType: raw buffer, document, stored image or URL, the
 * last three through the image service for the current context. A null info or an unrecognised
 * type gives null bytes, or leaves the image without a source.
 */
using System.IO;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using TorveNor.ServiceLayer.Services.Image;
using TorveNor.SL;

namespace Decisions.Silverlight.UI {
	public static partial class ImageExtenders {

		public static byte[] GetBytes( this ImageInfo info ) {
			if( info == null )
				return null;
			if( info.ImageType == ImageInfoType.Buffer )
				return info.RawData;
			else if( info.ImageType == ImageInfoType.Document )
				return SilverServices.ImageService.GetImageFromDocument( SilverServices.Context, info.DocumentId );
			else if( info.ImageType == ImageInfoType.Stored )
				return SilverServices.ImageService.GetStoredImageById( SilverServices.Context, info.ImageId );
			else if( info.ImageType == ImageInfoType.Url )
				return SilverServices.ImageService.GetImageFromUrl( SilverServices.Context, info.ImageUrl );
			return null;
		}

		public static void SetSource( this Image image, ImageInfo info ) {
			if( image == null )
				return;
			// Clearing first means a null info or an unrecognised type leaves the image empty
			// rather than still showing the previous picture.
			image.Source = null;
			if( info == null )
				return;
			if( info.ImageType == ImageInfoType.Document )
				image.SetSourceFromDocument( info.DocumentId );
			else if( info.ImageType == ImageInfoType.Buffer )
				image.SetSourceFromBuffer( info.RawData );
			else if( info.ImageType == ImageInfoType.Stored )
				image.SetSourceFromStoredImage( info.ImageId );
			else if( info.ImageType == ImageInfoType.Url )
				image.SetSourceFromUrl( info.ImageUrl );
		}

		public static void SetSourceFromUrl( this Image image, System.Uri url ) {
			// A null URL clears the image instead of being converted to a string.
			if( url == null ) {
				if( image != null )
					image.Source = null;
			}
			else
				image.SetSourceFromUrl( url.ToString() );
		}

		public static void SetSourceFromBuffer( this Image image, byte[] buffer ) {
			if( image == null )
				return;
			// An empty buffer is treated like null, so decoding is never attempted on zero bytes.
			if( buffer == null || buffer.Length == 0 ) {
				image.Source = null;
			}
			else {
				BitmapImage img = new BitmapImage();
				// The stream is read-only over the caller's buffer, and the bitmap decodes the
				// picture from it.
				img.SetSource( new MemoryStream( buffer, false ) );
				image.Source = img;
			}
		}
	}
}
