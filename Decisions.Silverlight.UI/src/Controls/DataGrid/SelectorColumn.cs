using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using TorveNor.Design.Properties;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.Design.Report;

namespace Decisions.Silverlight.UI.Controls.DataGrid
{
    /// <summary>
    /// This column represents each row as a CheckBox and makes it easier for the users to select rows without using the Control key.
    /// </summary>
    public class SelectorColumn : DataGridBoundColumn
    {
        public SelectorColumn()
            : base()
        {
            // Sorting, resizing, reordering and grouping are all switched off so the selector
            // column stays a fixed, narrow strip of checkboxes.
            CanUserSort = CanUserResize = CanUserReorder = CanUserGroup = false;
        }

        /// <summary>
        /// Gets or sets whether or not the columns is allowed to be grouped by. 
        /// </summary>
        public bool CanUserGroup { get; set; }

        /// <summary>
        /// We don't need and editing visual.
        /// </summary>
        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            return null;
        }

        /// <summary>
        /// We don't need to prepare anything for editing.
        /// </summary>
        protected override object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {
            return null;
        }

        /// <summary>
        /// We just create a CheckBox and we return it.
        /// </summary>
        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            CheckBox cb = new CheckBox();
            Themes.ThemeManager.SetStyleKey(cb, "CheckBox");

            cb.IsThreeState = false;
            // Tag keeps the row's data item so handlers holding only the checkbox can reach its
            // row.
            cb.Tag = dataItem;
            cb.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            cb.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;

            // The checkbox ignores clicks, so row selection is driven by the grid and the box only
            // mirrors the bound IsChecked value.
            cb.IsHitTestVisible = false;

            // The binding is applied whenever a Binding exists.
            if (Binding != null)
            {
                cb.SetBinding(CheckBox.IsCheckedProperty, Binding);
            }

            return cb;
        }
    }
}
