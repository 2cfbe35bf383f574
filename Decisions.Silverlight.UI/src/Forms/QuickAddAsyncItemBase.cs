/*
 * Quick-add item whose sub-items are produced by a subclass's LoadItems on a background thread,
 * started by the first call to LoadAsyncItems. Success or failure is reported through ItemsLoaded
 * or ErrorLoadingItems, raised via the dispatcher.
 */
using System;
using TorveNor.SL;

namespace Decisions.Silverlight.UI.Forms
{
    public abstract class QuickAddAsyncItemBase : IFormQuickAddItem
    {
        public QuickAddAsyncItemBase(string label = "")
        {
            this.Label = label;
        }

        public string Label { get; set; }

        public bool HasAsyncItems
        {
            get { return !loaded ?? true; } // if !loaded == null, then !loaded == true
        }

        public IFormQuickAddItem[] SubItems
        {
            // Sub-items stay null until loading has finished successfully.
            get { return (loaded ?? false) ? this.items : null; }
        }

        public void LoadAsyncItems()
        {
            // loaded is null before any start, false while loading or after a failure, and true
            // once done. Setting false before the thread starts makes repeat calls no-ops, so a
            // failed load is not retried.
            if (this.loaded.HasValue) return;
            this.loaded = false;
            SilverDispatcher.StartThread(this.LoadAsyncItemsWrapper);
        }

        private bool? loaded;
        private IFormQuickAddItem[] items;

        protected abstract IFormQuickAddItem[] LoadItems();

        private void LoadAsyncItemsWrapper()
        {
            try
            {
                var items = this.LoadItems();
                this.items = items;
                // Items are stored before loaded is set, so SubItems never reports done with an
                // unset array.
                this.loaded = true;
                if (this.ItemsLoaded != null)
                    SilverDispatcher.Send(this.ItemsLoaded, this);
            }
            catch (Exception e)
            {
                if (this.ErrorLoadingItems != null)
                    SilverDispatcher.Send(this.ErrorLoadingItems, this, e);
            }
        }

        public event Action<IFormQuickAddItem> ItemsLoaded;
        public event Action<IFormQuickAddItem, Exception> ErrorLoadingItems;
    }
}
