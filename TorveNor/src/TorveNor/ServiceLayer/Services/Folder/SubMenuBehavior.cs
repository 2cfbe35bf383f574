namespace TorveNor.ServiceLayer.Services.Folder
{
    /// <summary>How a folder's subfolders show in the portal's navigation.</summary>
    public enum SubMenuBehavior
    {
        Default,
        ShowAsMenu,
        ShowAsGroup
    }
}
