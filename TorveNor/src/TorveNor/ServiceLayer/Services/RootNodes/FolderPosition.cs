namespace TorveNor.ServiceLayer.Services.RootNodes
{
    /// <summary>Where a root node folder sits among the root folders.</summary>
    public enum FolderPosition
    {
        Start,
        End
    }
}
