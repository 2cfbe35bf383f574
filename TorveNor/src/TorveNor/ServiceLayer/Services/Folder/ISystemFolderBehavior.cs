namespace TorveNor.ServiceLayer.Services.Folder
{
    /// <summary>
    /// The behaviour of a system folder, which makes (or moves) its folder when the instance starts (Initialize, run
    /// with the other IInitializables).
    /// </summary>
    public interface ISystemFolderBehavior : IInitializable
    {
    }
}
