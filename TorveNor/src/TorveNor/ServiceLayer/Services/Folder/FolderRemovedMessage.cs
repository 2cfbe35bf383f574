namespace TorveNor.ServiceLayer.Services.Folder
{
	/// <summary>Sent on the folder notification bus about the folder FolderId.</summary>
	public class FolderRemovedMessage
	{
		public string FolderId { get; set; }
	}
}
