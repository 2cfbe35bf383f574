namespace Decisions.Silverlight.UI.Controls
{
    /// <summary>Loads menu items that are not known when the menu opens; called on a background thread.</summary>
    public interface IContextMenuItemsLoader
    {
        ContextMenuItem[] LoadItems();
    }
}
