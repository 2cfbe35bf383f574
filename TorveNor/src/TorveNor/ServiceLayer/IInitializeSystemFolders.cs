namespace TorveNor.ServiceLayer
{
    /// <summary>
    /// A class that creates its system folders when the instance starts.
    /// </summary>
    public interface IInitializeSystemFolders
    {
        void CreateSystemFolders();
    }
}
