using System;
using TorveNor.SL;

namespace Decisions.Silverlight.UI.Controls
{
    /// <summary>A menu entry shown while its loader fetches the real items; the menu then puts them in its place.</summary>
    public class ContextMenuPlaceholderItem : ContextMenuItem
    {
        readonly IContextMenuItemsLoader loader;

        public ContextMenuPlaceholderItem(IContextMenuItemsLoader loader, string text)
            : base(text, null)
        {
            this.loader = loader;
            Disabled = true;
        }

        public event Action<ContextMenuPlaceholderItem, ContextMenuItem[]> ItemsLoaded;

        public void LoadAsync()
        {
            SilverDispatcher.StartSafeThread(() =>
            {
                var items = loader.LoadItems() ?? new ContextMenuItem[0];
                SilverDispatcher.Send(() => { if (ItemsLoaded != null) ItemsLoaded(this, items); });
            });
        }
    }
}
