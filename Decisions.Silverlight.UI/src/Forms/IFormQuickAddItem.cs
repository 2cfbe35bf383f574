/*
 * Labeled quick-add item with sub-items, plus an async path: LoadAsyncItems, followed by the
 * ItemsLoaded or ErrorLoadingItems event.
 */
using System;
using Decisions.Silverlight.UI.Tree;

namespace Decisions.Silverlight.UI.Forms
{
    public interface IFormQuickAddItem
    {
        string Label { get; }

        bool HasAsyncItems { get; }

        IFormQuickAddItem[] SubItems { get; }

        void LoadAsyncItems();
        event Action<IFormQuickAddItem> ItemsLoaded;
        event Action<IFormQuickAddItem, Exception> ErrorLoadingItems;
    }
}
