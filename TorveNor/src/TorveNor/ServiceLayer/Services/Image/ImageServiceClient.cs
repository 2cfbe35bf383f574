/*
 * Client proxy for IImageService; each method builds a lambda over the contract method and passes
 * it to the base class's Call, so the five methods mirror ImageService one to one. GetImageFromUrl
 * sends the URL as given; the download happens on the service side.
 */
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Image
{
	public class ImageServiceClient : ServiceClient<IImageService>
	{
		public byte[] GetImageFromDocument(AbstractUserContext userContext, string documentId) { return Call(s => s.GetImageFromDocument(userContext, documentId)); }
		public byte[] GetStoredImageById(AbstractUserContext userContext, string imageId) { return Call(s => s.GetStoredImageById(userContext, imageId)); }
		public byte[] GetImageFromUrl(AbstractUserContext userContext, string url) { return Call(s => s.GetImageFromUrl(userContext, url)); }
		public ImageDocument[] GetStoredImages(AbstractUserContext userContext, string folderId) { return Call(s => s.GetStoredImages(userContext, folderId)); }
		public ImageDocument[] SearchSharedImages(AbstractUserContext userContext, string searchString) { return Call(s => s.SearchSharedImages(userContext, searchString)); }
	}
}
