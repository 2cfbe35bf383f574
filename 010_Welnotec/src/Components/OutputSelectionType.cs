namespace Welnotec.Components
{
    public enum OutputSelectionType
    {
        OnlyValue, //Just one value, can be static
        /// <summary>
        /// Only the single item the user picked is output.
        /// </summary>
        SingleSelect, //Selected item
        MultiSelect, //Selected items
    }
}
