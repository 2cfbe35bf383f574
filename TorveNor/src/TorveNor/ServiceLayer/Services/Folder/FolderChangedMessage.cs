namespace TorveNor.ServiceLayer.Services.Folder
{
	/// <summary>Sent on the folder notification bus about the folder FolderId.</summary>
	public class FolderChangedMessage
	{
		public string FolderId { get; set; }
	}
}
