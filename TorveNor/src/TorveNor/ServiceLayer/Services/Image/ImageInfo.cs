using System.Runtime.Serialization;
using TorveNor.Design;

namespace TorveNor.ServiceLayer.Services.Image
{
	/// <summary>An image given by its bytes, a document, a stored image or a URL (ImageType says which).</summary>
	[DataContract]
	public class ImageInfo
	{
		[DataMember] public ImageInfoType ImageType { get; set; }
		[DataMember] public byte[] RawData { get; set; }
		[DataMember] public string DocumentId { get; set; }
		[DataMember] public string ImageId { get; set; }
		[DataMember] public string ImageUrl { get; set; }
		[DataMember] public string ImageName { get; set; }

		/// <summary>The stored image or document the image is taken from; none for bytes or a URL.</summary>
		public ElementUsageData[] GetElementUsages()
		{
			string id = ImageType == ImageInfoType.Stored ? ImageId : ImageType == ImageInfoType.Document ? DocumentId : null;
			return string.IsNullOrEmpty(id) ? new ElementUsageData[0] : new[] { new ElementUsageData { ToEntityId = id, Role = ImageType.ToString() } };
		}
	}
}
