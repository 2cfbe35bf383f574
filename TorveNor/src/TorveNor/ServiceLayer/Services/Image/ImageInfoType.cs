namespace TorveNor.ServiceLayer.Services.Image
{
	/// <summary>Where an image's bytes come from.</summary>
	public enum ImageInfoType
	{
		Buffer,
		BinaryContent = Buffer,
		Document,
		Stored,
		Url,
		Upload = Buffer,
		Shared = Stored,
		BinaryData = Buffer,
		DesignerEmbedded = Stored,
		DocumentData = Document
	}
}
