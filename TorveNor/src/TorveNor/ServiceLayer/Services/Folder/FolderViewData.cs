namespace TorveNor.ServiceLayer.Services.Folder
{
	/// <summary>What a folder's view shows (kept by the client's cache).</summary>
	public class FolderViewData
	{
	}
}
