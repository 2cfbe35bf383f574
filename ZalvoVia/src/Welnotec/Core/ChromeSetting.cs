namespace Welnotec.Core
{
    /// <summary>How much of the portal's chrome (top bar, folder tree, user info bar) a page is shown with.</summary>
    public enum ChromeSetting
    {
        Visible,
        Small,
        TopBarOnly,
        NoTopBarHasFolderTree,
        TopBarFolderTreeCollapsed,
        Off,
        Hidden
    }
}
