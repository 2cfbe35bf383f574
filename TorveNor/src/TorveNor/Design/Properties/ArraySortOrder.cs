namespace TorveNor.Design.Properties
{
    /// <summary>How an array editor orders its items; the parts' copies use several spellings.</summary>
    public enum ArraySortOrder
    {
        Undefined,
        None = Undefined,
        NoSort = Undefined,
        Off = Undefined,
        Manual,
        Persist = Manual,
        Alphabetical,
        SortByName = Alphabetical
    }
}
