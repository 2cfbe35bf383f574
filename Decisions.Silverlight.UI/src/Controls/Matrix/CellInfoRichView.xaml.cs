/*
 * Shows one matrix cell's items in a templated flex panel and keeps them in step with the cell's
 * collapsed state. The CellInfo constructor stores the cell and registers ToggleCell as the cell's
 * toggle callback. When the template is applied, the panel part is found and given the cell's item
 * size, size mode and display data. When the cell fires the callback, IsCollapsed is copied from
 * the CellInfo. That assignment pushes the flag down to the RichCellItem elements found in the
 * panel and raises PropertyChanged.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using TorveNor.Design.Report.Matrix;
using System.ComponentModel;
using System.Windows;
using System;
using System.Linq;

namespace Decisions.Silverlight.UI.Controls.Matrix
{
    public class CellInfoRichView : ContentControl, INotifyPropertyChanged
    {
        private MatrixFlexPanel flexPanel;
        private bool isCollapsed;

        /// <summary>
        /// The setter has no equality check, so every assignment re-toggles the items and raises
        /// PropertyChanged, even when the value is unchanged.
        /// </summary>
        public bool IsCollapsed
        {
            get { return isCollapsed; }
            set
            {
                isCollapsed = value;
                ToggleCellItems(isCollapsed);
                this.OnPropertyChanged("IsCollapsed");
            }
        }

        public IntersectionData IntersectionData { get; private set; }

        public CellInfoRichView()
        {
            Themes.ThemeManager.SetTemplateKey(this, "CellInfoRichViewTemplate");
        }

        public CellInfoRichView(CellInfo cellInfo)
            : this()
        {
            this.IntersectionData = cellInfo.IntersectionData;
            this.CellInfo = cellInfo;
            // The CellInfo calls back into this view through this action. Toggling the cell model
            // therefore collapses or expands the items shown here.
            this.CellInfo.CellToggleAction = new Action(ToggleCell);
        }

        public CellInfo CellInfo { get; protected set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this.flexPanel = this.GetTemplateChild("PART_FlexPanel") as MatrixFlexPanel;

            this.SetData();
        }

        /// <summary>
        /// Does nothing until both the CellInfo and the template's panel exist. Views built with
        /// the parameterless constructor stay empty until CellInfo is set.
        /// </summary>
        protected void SetData()
        {
            if (this.CellInfo != null && this.flexPanel != null)
            {
                this.flexPanel.ItemWidth = this.CellInfo.ItemWidth;
                this.flexPanel.ItemHeight = this.CellInfo.ItemHeight;
                this.flexPanel.ItemSizeMode = this.CellInfo.ItemSizeMode;

                this.flexPanel.ItemsSource = this.CellInfo.DisplayData;
            }
        }

        private void ToggleCell()
        {
            this.IsCollapsed = this.CellInfo.IsCollapsed;
        }

        private void ToggleCellItems(bool collapsed)
        {
            // Before the template is applied there is no panel and nothing to toggle.
            if (this.flexPanel == null) return;

            // Setting the item size to NaN clears the fixed width and height before the items
            // change their collapsed state.
            this.flexPanel.ItemWidth = Double.NaN;
            this.flexPanel.ItemHeight = Double.NaN;

            foreach (var richItem in this.flexPanel.GetVisualDescendants().OfType<RichCellItem>())
            {
                richItem.IsCollapsed = collapsed;
            }

            this.flexPanel.InvalidateMeasure();
            this.flexPanel.InvalidateArrange();

            // Copies the panel's current item size back into the CellInfo, so a later SetData
            // applies the same sizing.
            this.CellInfo.ItemWidth = this.flexPanel.ItemWidth;
            this.CellInfo.ItemHeight = this.flexPanel.ItemHeight;
        }

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
