using System.Runtime.Serialization;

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
	}
}
