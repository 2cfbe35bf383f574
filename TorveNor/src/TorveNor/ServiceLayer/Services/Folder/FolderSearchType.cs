namespace TorveNor.ServiceLayer.Services.Folder
{
    /// <summary>What kind of folder a search is kept within.</summary>
    public enum FolderSearchType
    {
        Folder,
        Flow
    }
}
