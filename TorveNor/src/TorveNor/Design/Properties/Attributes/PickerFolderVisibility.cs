namespace TorveNor.Design.Properties.Attributes
{
    /// <summary>Which folders a folder picker shows.</summary>
    public enum PickerFolderVisibility
    {
        All,
        ItemsOnly,
        HiddenAndPublic,
        HiddenAndPublicInTree,
        ManagedVisibility
    }
}
