namespace TorveNor.ServiceLayer.Services.Folder
{
    /// <summary>
    /// The folder service's contract, owned by the folders' area; written here with none of its
    /// operations because ZenreLia only names it to find the core's assembly.
    /// </summary>
    public interface IFolderService
    {
    }
}
