/*
 * Base for quick-add items whose sub-items need no loading: HasAsyncItems is false, and
 * LoadAsyncItems throws NotSupportedException. QuickAddSyncItemActionBase adds an Execute step
 * that receives a FormQuickAddContext.
 */
using System;
using TorveNor.SL;

namespace Decisions.Silverlight.UI.Forms
{
    public abstract class QuickAddSyncItemBase : IFormQuickAddItem
    {
        public QuickAddSyncItemBase(string label = "")
        {
            this.Label = label;
        }

        public string Label { get; set; }

        public bool HasAsyncItems
        {
            get { return false; }
        }

        private readonly IFormQuickAddItem[] items = null;
        /// <summary>
        /// The field is null here, so subclasses override SubItems to supply children.
        /// </summary>
        public virtual IFormQuickAddItem[] SubItems
        {
            get
            {
                return this.items;
            }
        }

        public void LoadAsyncItems()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The events exist for the interface but are not raised by this class.
        /// </summary>
        public event Action<IFormQuickAddItem> ItemsLoaded;
        public event Action<IFormQuickAddItem, Exception> ErrorLoadingItems;
    }

    public abstract class QuickAddSyncItemActionBase : QuickAddSyncItemBase, IFormQuickAddActionItem
    {
        public QuickAddSyncItemActionBase(string label = "")
            : base(label)
        { }

        public abstract void Execute(FormQuickAddContext context);
    }
}
