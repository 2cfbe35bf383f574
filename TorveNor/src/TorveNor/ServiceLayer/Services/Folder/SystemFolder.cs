namespace TorveNor.ServiceLayer.Services.Folder
{
    /// <summary>The folders every installation has; pickers start at one of them.</summary>
    public enum SystemFolder
    {
        Root,
        PublicFolder,
        ShareableFolder,
        Triggers
    }
}
