/*
 * Extension methods that fetch image bytes from the image service by address, document id or
 * stored image id, using the shared service context, and pass them to SetSourceFromBuffer.
 */
using System.Windows.Controls;
using TorveNor.SL;

namespace Decisions.Silverlight.UI {
	// The other half of ImageExtenders: loads an image's bytes through the image service.
	public static partial class ImageExtenders {

		public static void SetSourceFromUrl( this Image image, string url ) {
			// A null url skips the service call and passes null to SetSourceFromBuffer instead.
			image.SetSourceFromBuffer( url == null ? null : SilverServices.ImageService.GetImageFromUrl( SilverServices.Context, url ) );
		}

		public static void SetSourceFromDocument( this Image image, string documentId ) {
			image.SetSourceFromBuffer( SilverServices.ImageService.GetImageFromDocument( SilverServices.Context, documentId ) );
		}

		public static void SetSourceFromStoredImage( this Image image, string imageId ) {
			image.SetSourceFromBuffer( SilverServices.ImageService.GetStoredImageById( SilverServices.Context, imageId ) );
		}
	}
}
