/*
 * Serves images as one shared WCF instance: contents of a Document or ImageDocument looked up by
 * id, bytes downloaded from a URL, and ImageDocument lists by folder or by name. Every operation
 * calls AccountService's CheckUserContext before any fetch or download. Stored images go through
 * one ORM<ImageDocument> field used by all calls, while documents get a new ORM per call.
 */
using System.Linq;
using System.Net;
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Image
{
	/// <summary>The shared images (<see cref="ImageDocument"/>) through the ORM, and the bytes of documents and URLs.</summary>
	[AutoRegisterService("ImageService", typeof(IImageService))]
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
	public class ImageService : IImageService
	{
		private readonly ORM<ImageDocument> images = new ORM<ImageDocument>();

		public byte[] GetImageFromDocument(AbstractUserContext userContext, string documentId)
		{
			AccountService.Instance.CheckUserContext(userContext);
			Document.Document document = new ORM<Document.Document>().Fetch(documentId);
			// A missing document gives null rather than an exception, so callers must check for
			// null.
			return document == null ? null : document.Contents;
		}

		public byte[] GetStoredImageById(AbstractUserContext userContext, string imageId)
		{
			AccountService.Instance.CheckUserContext(userContext);
			ImageDocument image = images.Fetch(imageId);
			return image == null ? null : image.Contents;
		}

		public byte[] GetImageFromUrl(AbstractUserContext userContext, string url)
		{
			AccountService.Instance.CheckUserContext(userContext);
			// DownloadData reads the whole response into memory; the using block disposes the
			// WebClient even when the download throws.
			using (WebClient client = new WebClient())
				return client.DownloadData(url);
		}

		public ImageDocument[] GetStoredImages(AbstractUserContext userContext, string folderId)
		{
			AccountService.Instance.CheckUserContext(userContext);
			// Matches folder_id exactly, then sorts by Name in memory.
			return images.Fetch(new WhereCondition[] { new FieldWhereCondition("folder_id", QueryMatchType.Equals, folderId) }, false, true).OrderBy(i => i.Name).ToArray();
		}

		public ImageDocument[] SearchSharedImages(AbstractUserContext userContext, string searchString)
		{
			AccountService.Instance.CheckUserContext(userContext);
			// A null searchString is turned into an empty string before it reaches the Contains
			// condition.
			return images.Fetch(new WhereCondition[] { new FieldWhereCondition("name", QueryMatchType.Contains, searchString ?? "") }, false, true).OrderBy(i => i.Name).ToArray();
		}
	}
}
