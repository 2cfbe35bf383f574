/*
 * Provides the drop-down list content for a SilverComboBox. The list binds to the owner's
 * ItemsSource and DisplayMemberPath. It remembers the owner's selection when opened, so Escape can
 * restore it, while a click or Enter writes the list selection back to the owner. Owner must be
 * set before the dialog is used.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Decisions.Silverlight.UI.Controls
{
    public class SilverComboDialog : ContentControl
    {
        /// <summary>
        /// The owner's selection at the last refresh, written back by CancelSelection.
        /// </summary>
        private object originalSelection;
        internal ListBox listBox;

	    internal SilverComboBox Owner { get; set; }

        public override void OnApplyTemplate()
        {
            if (listBox != null)
            {
                listBox.Loaded -= OnListBoxLoaded;
                listBox.MouseLeftButtonUp -= OnListBoxMouseLeftButtonUp;
                listBox.KeyUp -= OnListBoxKeyUp;
                listBox.KeyDown -= OnListBoxKeyDown;
            }
            listBox = (ListBox)GetTemplateChild("PART_ListBox");
            if (listBox != null)
            {
                BindData();
                listBox.Loaded += OnListBoxLoaded;
                listBox.MouseLeftButtonUp += OnListBoxMouseLeftButtonUp;
                listBox.KeyUp += OnListBoxKeyUp;
                listBox.KeyDown += OnListBoxKeyDown;
            }
        }

        /// <summary>
        /// Unsubscribes itself so the selected item is scrolled into view only on the first load.
        /// </summary>
        private void OnListBoxLoaded(object sender, RoutedEventArgs e)
        {
            listBox.Loaded -= OnListBoxLoaded;
            listBox.ScrollIntoView(listBox.SelectedItem);
        }

        private void OnListBoxMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            CommitSelection();
        }

        private void OnListBoxKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                CommitSelection();
            }
            if (e.Key == Key.Escape)
            {
                CancelSelection();
                e.Handled = true;
            }
        }

        private void OnListBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab)
            {
                if (Owner != null) Owner.Close();
                Owner.Focus();
            }
        }

        public void RefreshData()
        {
            if (Owner == null) return;
            BindData();
        }

        /// <summary>
        /// Puts the owner's current item into the list and records it as the value to restore on
        /// cancel.
        /// </summary>
        public void RefreshSelection()
        {
            if (Owner == null) return;
            if (listBox == null) return;
            listBox.SelectedItem = originalSelection = Owner.SelectedItem;
        }

        /// <summary>
        /// Uses the owner's own ItemsSource, so the list and the combo box share one collection.
        /// </summary>
        private void BindData()
        {
            if (listBox == null) return;
            listBox.ItemsSource = Owner.ItemsSource;
            listBox.DisplayMemberPath = Owner.DisplayMemberPath;
            // Count() is only taken when the owner has an ItemsSource.
            Debug.WriteLine("ComboBoxDialog: Updated items. {0} items are available.", listBox.ItemsSource == null ? 0 : listBox.ItemsSource.Count());
            RefreshSelection();
        }

        /// <summary>
        /// Assigning Owner.SelectedItem goes through the property, so the owner's text and
        /// SelectionChanged update before it closes.
        /// </summary>
        private void CommitSelection()
        {
            Owner.SelectedItem = listBox.SelectedItem;
            if (Owner != null) Owner.Close();
            Owner.Focus();
        }

        private void CancelSelection()
        {
            Owner.SelectedItem = originalSelection;
            if (Owner != null) Owner.Close();
            Owner.Focus();
        }
    }
}
