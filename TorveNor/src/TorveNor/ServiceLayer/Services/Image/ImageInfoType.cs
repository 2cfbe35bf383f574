namespace TorveNor.ServiceLayer.Services.Image
{
	/// <summary>Where an image's bytes come from.</summary>
	public enum ImageInfoType
	{
		Buffer,
		Document,
		Stored,
		Url
	}
}
