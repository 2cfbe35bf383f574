/*
 * WCF contract behind ImageService: three operations return raw bytes, and two return
 * ImageDocument records, listing a folder's stored images or searching shared ones by name.
 */
using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Image
{
	/// <summary>Image bytes from a stored document, a stored image or a URL.</summary>
	[ServiceContract]
	public interface IImageService
	{
		/// <summary>
		/// ImageService answers null for the byte operations when nothing is fetched for the id.
		/// </summary>
		[OperationContract] byte[] GetImageFromDocument(AbstractUserContext userContext, string documentId);
		[OperationContract] byte[] GetStoredImageById(AbstractUserContext userContext, string imageId);
		[OperationContract] byte[] GetImageFromUrl(AbstractUserContext userContext, string url);
		[OperationContract] ImageDocument[] GetStoredImages(AbstractUserContext userContext, string folderId);
		[OperationContract] ImageDocument[] SearchSharedImages(AbstractUserContext userContext, string searchString);
	}
}
