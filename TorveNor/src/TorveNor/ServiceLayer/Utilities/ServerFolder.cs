namespace TorveNor.ServiceLayer.Utilities
{
    /// <summary>The behaviour of the servers folder (named by a folder's FolderBehaviorType).</summary>
    public class ServerFolder
    {
    }
}
