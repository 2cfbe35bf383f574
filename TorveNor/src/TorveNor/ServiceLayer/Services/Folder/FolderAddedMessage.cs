namespace TorveNor.ServiceLayer.Services.Folder
{
	/// <summary>Sent on the folder notification bus about the folder FolderId.</summary>
	public class FolderAddedMessage
	{
		public string FolderId { get; set; }
	}
}
