namespace TorveNor.ServiceLayer.Utilities
{
    /// <summary>The behaviour of the hosting folder (named by a folder's FolderBehaviorType).</summary>
    public class HostingFolder
    {
    }
}
