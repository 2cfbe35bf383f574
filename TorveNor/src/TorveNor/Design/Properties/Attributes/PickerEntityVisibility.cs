namespace TorveNor.Design.Properties.Attributes
{
    /// <summary>Which entities an entity picker shows: all of them, or the ones not hidden.</summary>
    public enum PickerEntityVisibility
    {
        ManagedVisibility,
        HiddenAndPublic
    }
}
