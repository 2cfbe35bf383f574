using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Image
{
	/// <summary>A shared image stored in a folder: its name and bytes.</summary>
	[ORMEntity("image_document")]
	[DataContract]
	public class ImageDocument : BaseORMEntity
	{
		[ORMPrimaryKeyField("image_id")]
		[DataMember] public string ImageId { get; set; }
		[ORMField("name")]
		[DataMember] public string Name { get; set; }
		[ORMField("folder_id")]
		[DataMember] public string FolderId { get; set; }
		/// <summary>Its name, as the stored entities name themselves (its header row reads it).</summary>
		public string EntityName { get { return Name; } }
		/// <summary>Its folder, as the stored entities file themselves (its header row reads it).</summary>
		public string EntityFolderID { get { return FolderId; } }
		[ORMField("contents")]
		public byte[] Contents { get; set; }
	}
}
