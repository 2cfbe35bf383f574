namespace TorveNor.ServiceLayer.Services.Folder
{
	/// <summary>A folder of the portal (kept by the client's cache).</summary>
	public class Folder
	{
	}
}
