/*
 * An observable collection that subscribes to each item's PropertyChanged as the item is inserted
 * or swapped in, and unsubscribes as it is removed. Any change to a property named "IsSelected" is
 * turned into the ItemSelected event. A blank-item mechanism appends a fresh T whose first
 * property change detaches it and appends another, so an empty row keeps trailing the list.
 * InlineEdit is a stored flag with no logic attached.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace Decisions.Silverlight.UI.Controls.DataGrid
{
    /// <summary>
    /// The new() constraint lets InsertBlankItem construct items, and INotifyPropertyChanged lets
    /// every item be subscribed to.
    /// </summary>
    public class SilverDataSource<T> : System.Collections.ObjectModel.ObservableCollection<T>, ISilverDataSource where T : INotifyPropertyChanged, new()
    {
        private T blankItem;
        private bool inlineEdit;

        public event EventHandler<SilverDataGridSelectionEventArgs> ItemSelected;

        public SilverDataSource()
            : base()
        {

        }

        public bool InlineEdit
        {
            get
            {
                return inlineEdit;
            }
            set
            {
                inlineEdit = value;
            }
        }



        #region Polymorphic Private Methods

        /// <summary>
        /// The old item is unsubscribed before the new one is subscribed, so a replaced item stops
        /// raising ItemSelected. Only the old item is null-checked.
        /// </summary>
        protected override void SetItem(int index, T item)
        {
            var old = Items[index];
            if (old != null)
            {
                old.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(OnItemPropertyChanged);
            }
            item.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnItemPropertyChanged);
            base.SetItem(index, item);
        }

        protected override void InsertItem(int index, T item)
        {
            // InsertBlankItem also goes through here, so the blank item gets this handler as well
            // as its own.
            item.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnItemPropertyChanged);
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            var old = Items[index];

            if (old != null)
            {
                // Unsubscribing before removal keeps a removed item's later changes from raising
                // ItemSelected.
                old.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(OnItemPropertyChanged);
                base.RemoveItem(index);
            }
        }

        protected override void ClearItems()
        {
            // Removes items one at a time through RemoveAt, which routes to RemoveItem, so each
            // removal raises its own notification before base.ClearItems runs on the empty list.
            // The handler is removed here and again in RemoveItem, and the second removal does
            // nothing.
            while (Items.Count > 0)
            {
                Items[0].PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(OnItemPropertyChanged);
                RemoveAt(0);
            }

            base.ClearItems();
        }

        #endregion





        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsSelected changes are forwarded. The sender is cast with "as", so when T is
            // not a SilverDataGridItem the event carries a null SelectedItem.
            if (e.PropertyName == "IsSelected")
            {
                if (ItemSelected != null)
                    ItemSelected(this, new SilverDataGridSelectionEventArgs(sender as SilverDataGridItem));
            }
        }
        /// <summary>
        /// On the blank item's first property change, it stops being treated as blank and a new
        /// blank item is appended after it.
        /// </summary>
        protected void OnBlankItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            blankItem.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(OnBlankItemPropertyChanged);
            InsertBlankItem();
        }

        private void InsertBlankItem()
        {
            blankItem = new T();
            blankItem.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnBlankItemPropertyChanged);
            // Appends at the end, which is where RemoveBlankItem later looks for it.
            InsertItem(Items.Count, blankItem);
        }

        private void RemoveBlankItem()
        {
            if (blankItem != null)
            {
                blankItem.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(OnBlankItemPropertyChanged);
                // Removes whatever sits at the last index, which is the blank item only if nothing
                // was appended after it. An empty list makes the index -1.
                RemoveAt(Items.Count - 1);
                blankItem = default(T);
            }
        }
    }

    /// <summary>
    /// Carries the item whose IsSelected changed. SelectedItem is set only by the constructor or a
    /// subclass, and the parameterless constructor leaves it null.
    /// </summary>
    public class SilverDataGridSelectionEventArgs : EventArgs
    {
        public SilverDataGridSelectionEventArgs() { }
        public SilverDataGridSelectionEventArgs(SilverDataGridItem item) { SelectedItem = item; }

        public SilverDataGridItem SelectedItem { get; protected set; }
    }
}
