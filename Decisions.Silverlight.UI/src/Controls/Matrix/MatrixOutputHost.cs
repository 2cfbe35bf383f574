/*
 * Hosts a matrix report view and a configuration button inside a templated control, and carries
 * sizing, data and event wiring between its owner and the matrix. Size settings are kept in fields
 * so they can be set before the template exists; OnApplyTemplate finds the parts, hooks their
 * events and copies the cached values in. Owners supply delegates for loading cell data,
 * context-menu actions and the configuration wizard, and call Reset, ShowMatrixOutput or
 * ShowCellData to drive what is shown. While ShowConfiguration is on, pointer moves over the
 * application root decide when the control switches between its MouseOver, MouseOut and Normal
 * visual states.
 */
extern alias web;
using MatrixCellSizeMode = web::Decisions.Silverlight.UI.Controls.Matrix.MatrixCellSizeMode;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Decisions.Silverlight.UI.Controls.MiniWizard;
using Decisions.Silverlight.UI.Core;
using Decisions.Silverlight.UI.Themes;
using Decisions.Silverlight.UI.LocalServices;
using TorveNor.Design.Report.Matrix;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.SL;

namespace Decisions.Silverlight.UI.Controls.Matrix
{
    [TemplatePart(Name = MatrixTemplatePart, Type = typeof(MatrixView))]
    [TemplatePart(Name = ConfigButtonTemplatePart, Type = typeof(MatrixView))]
    public class MatrixOutputHost : Control, INotifyPropertyChanged
    {
        #region Const

        private const string MatrixTemplatePart = "PART_Matrix";
        private const string ConfigButtonTemplatePart = "PART_ConfigButton";
        /// <summary>
        /// Template parts, null until OnApplyTemplate finds them or if the template has no part of
        /// that name; every use checks for null except the dimension handler properties and
        /// OnRootVisualMouseMove.
        /// </summary>
        private MatrixView matrix;
        private Button configButton;
        /// <summary>
        /// Start at 0, while the minimums below start at 42 and 21; all are copied into the matrix
        /// when the template is applied.
        /// </summary>
        private double columnDesiredWidth;
        private double rowDesiredHeight;
        private MatrixCellSizeMode itemSizeMode;
        private double itemWidth;
        private double itemHeight;
        private bool isMouseOver;
        /// <summary>
        /// True while a wizard or context menu opened from this control is showing, so pointer
        /// moves and leaves do not change the visual state under it.
        /// </summary>
        private bool ignoreMouseLeave;

        /// <summary>
        /// Called from OnMatrixCellChecked, and only for a non-null intersection whose
        /// ComputedValue has a value.
        /// </summary>
        public Action<IntersectionData> CellDataLoader;
        /// <summary>
        /// Given the display data of a clicked cell item, returns the loader for that item's
        /// context menu; a null result means no menu is shown.
        /// </summary>
        public Func<IntersectionDisplayData, IContextMenuItemsLoader> CellItemDataLoader;
        /// <summary>
        /// Given the clicked configuration button, returns a wizard panel; while that panel is
        /// open, mouse leaves are ignored.
        /// </summary>
        public Func<UIElement, IMiniWizardPanel> WizardHandler;

        /// <summary>
        /// Holds the current subscription to the root visual's MouseMove; it is replaced on each
        /// attach so only one listener is live at a time.
        /// </summary>
        private WeakEventListener<MatrixOutputHost, object, MouseEventArgs> rootMouseHandler;
        #endregion

        #region DependencyProperties

        public bool HasData
        {
            get { return (bool)GetValue(HasDataProperty); }
            set { SetValue(HasDataProperty, value); }
        }

        public bool IsDataLoaded
        {
            get { return (bool)GetValue(IsDataLoadedProperty); }
            set { SetValue(IsDataLoadedProperty, value); }
        }

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        public bool ShowConfiguration
        {
            get { return (bool)GetValue(ShowConfigurationProperty); }
            set { SetValue(ShowConfigurationProperty, value); }
        }


        /// <summary>
        /// Like IsDataLoaded, false by default; Reset clears both and ShowMatrixOutput sets them.
        /// </summary>
        public static readonly DependencyProperty HasDataProperty = DependencyProperty.Register("HasData", typeof(bool), typeof(MatrixOutputHost), new PropertyMetadata(false));

        public static readonly DependencyProperty IsDataLoadedProperty = DependencyProperty.Register("IsDataLoaded", typeof(bool), typeof(MatrixOutputHost), new PropertyMetadata(false));

        public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register("IsBusy", typeof(bool), typeof(MatrixOutputHost), new PropertyMetadata(false));

        /// <summary>
        /// The change callback passes the new value on to the matrix, and OnApplyTemplate copies it
        /// again so a value set before the template exists is not lost.
        /// </summary>
        public static readonly DependencyProperty ShowConfigurationProperty = DependencyProperty.Register("ShowConfiguration", typeof(bool), typeof(MatrixOutputHost), new PropertyMetadata(false, OnShowConfigurationChanged));

        private static void OnShowConfigurationChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var self = o as MatrixOutputHost;
            if (self != null)
            {
                // Without a matrix the value only waits in the dependency property until
                // OnApplyTemplate reads it.
                if (self.matrix != null) self.matrix.ShowRemoveControl = (bool)e.NewValue;
            }
        }

        #endregion


        #region Propeties

        public ReportViewContext ReportViewContext { get; set; }

        public Output MatrixSource { get; set; }

        /// <summary>
        /// These four properties read and write straight on the matrix with no null check, so they
        /// can only be used after OnApplyTemplate has found the matrix part.
        /// </summary>
        public Action<DataDimension> ShowRowDimensionHandler
        {
            get { return matrix.ShowRowDimensionHandler; }
            set { matrix.ShowRowDimensionHandler = value; }
        }

        public Action<DataDimension> HideRowDimensionHandler
        {
            get { return matrix.HideRowDimensionHandler; }
            set { matrix.HideRowDimensionHandler = value; }
        }

        public Action<DataDimension> ShowColumnDimensionHandler
        {
            get { return matrix.ShowColumnDimensionHandler; }
            set { matrix.ShowColumnDimensionHandler = value; }
        }

        public Action<DataDimension> HideColumnDimensionHandler
        {
            get { return matrix.HideColumnDimensionHandler; }
            set { matrix.HideColumnDimensionHandler = value; }
        }

        /// <summary>
        /// Each sizing setter returns early on an equal value, so PropertyChanged is raised only on
        /// a real change, and it pushes the new value into the matrix when one exists.
        /// </summary>
        private MatrixCellSizeMode columnSizeMode = MatrixCellSizeMode.Auto;
        public MatrixCellSizeMode ColumnSizeMode
        {
            get { return columnSizeMode; }
            set
            {
                if (columnSizeMode == value) return;
                columnSizeMode = value;
                if (matrix != null) matrix.ColumnSizeMode = columnSizeMode;
                OnPropertyChanged("ColumnSizeMode");
            }
        }

        private double minimumColumnWidth = 42;
        public double MinimumColumnWidth
        {
            get { return minimumColumnWidth; }
            set
            {
                if (minimumColumnWidth == value) return;
                minimumColumnWidth = value;
                if (matrix != null) matrix.MinimumColumnWidth = minimumColumnWidth;
                OnPropertyChanged("MinimumColumnWidth");
            }
        }

        public double ColumnDesiredWidth
        {
            get { return columnDesiredWidth; }
            set
            {
                if (columnDesiredWidth == value) return;
                columnDesiredWidth = value;
                if (matrix != null) matrix.ColumnDesiredWidth = columnDesiredWidth;
                OnPropertyChanged("ColumnDesiredWidth");
            }
        }


        private MatrixCellSizeMode rowSizeMode = MatrixCellSizeMode.Auto;
        public MatrixCellSizeMode RowSizeMode
        {
            get { return rowSizeMode; }
            set
            {
                if (rowSizeMode == value) return;
                rowSizeMode = value;
                if (matrix != null) matrix.RowSizeMode = rowSizeMode;
                OnPropertyChanged("RowSizeMode");
            }
        }

        private double minimumRowHeight = 21;
        public double MinimumRowHeight
        {
            get { return minimumRowHeight; }
            set
            {
                if (minimumRowHeight == value) return;
                minimumRowHeight = value;
                if (matrix != null) matrix.MinimumRowHeight = minimumRowHeight;
                OnPropertyChanged("MinimumRowHeight");
            }
        }

        public double RowDesiredHeight
        {
            get { return rowDesiredHeight; }
            set
            {
                if (rowDesiredHeight == value) return;
                rowDesiredHeight = value;
                if (matrix != null) matrix.RowDesiredHeight = rowDesiredHeight;
                OnPropertyChanged("RowDesiredHeight");
            }
        }

        public bool IgnoreMouseLeave
        {
            get { return ignoreMouseLeave; }
            set { ignoreMouseLeave = value; }
        }

        /// <summary>
        /// Unlike the column and row settings, these three item setters do not touch the matrix;
        /// new values reach it only on the next OnApplyTemplate.
        /// </summary>
        public MatrixCellSizeMode ItemSizeMode
        {
            get { return itemSizeMode; }
            set
            {
                if (itemSizeMode == value) return;
                itemSizeMode = value;
                OnPropertyChanged("ItemSizeMode");
            }
        }

        public double ItemWidth
        {
            get { return itemWidth; }
            set
            {
                if (itemWidth == value) return;
                itemWidth = value;
                OnPropertyChanged("ItemWidth");
            }
        }

        public double ItemHeight
        {
            get { return itemHeight; }
            set
            {
                if (itemHeight == value) return;
                itemHeight = value;
                OnPropertyChanged("ItemHeight");
            }
        }
        #endregion


        public MatrixOutputHost()
        {
            // Registers the style key "MatrixOutputHost" with ThemeManager for this control.
            ThemeManager.SetStyleKey(this, "MatrixOutputHost");
        }

        #region Methods

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Handlers are removed from the old matrix before the part is looked up again, so
            // applying a template twice does not leave a replaced matrix subscribed.
            if (matrix != null)
            {
                matrix.IntersectionDataSelected -= OnMatrixCellChecked;
                matrix.IntersectionItemSelected -= OnIntersectionDisplayDataSelected;
            }
            matrix = GetTemplateChild(MatrixTemplatePart) as MatrixView;
            if (matrix != null)
            {
                matrix.IntersectionDataSelected += OnMatrixCellChecked;
                matrix.IntersectionItemSelected += OnIntersectionDisplayDataSelected;
                // Copies every cached size value and the configuration flag, since the setters
                // could not reach a matrix that did not exist yet.
                matrix.ColumnSizeMode = columnSizeMode;
                matrix.MinimumColumnWidth = minimumColumnWidth;
                matrix.ColumnDesiredWidth = columnDesiredWidth;
                matrix.RowSizeMode = rowSizeMode;
                matrix.MinimumRowHeight = minimumRowHeight;
                matrix.RowDesiredHeight = rowDesiredHeight;
                matrix.ItemSizeMode = itemSizeMode;
                matrix.ItemWidth = itemWidth;
                matrix.ItemHeight = itemHeight;
                matrix.ShowRemoveControl = ShowConfiguration;
            }

            // Same unhook-then-rehook order as for the matrix, so a click is never handled twice.
            if (configButton != null) configButton.Click -= OnConfigButtonClick;
            configButton = GetTemplateChild(ConfigButtonTemplatePart) as Button;
            if (configButton != null) configButton.Click += OnConfigButtonClick;
        }

        /// <summary>
        /// Clears the matrix data to its default and lowers both flags, so the template can show
        /// its no-data state.
        /// </summary>
        public void Reset()
        {
            if (matrix != null) matrix.ClearValue(MatrixView.DataProperty);
            IsDataLoaded = false;
            HasData = false;
        }

        /// <summary>
        /// MatrixSource must be set before this call, since its IntersectionData array is read
        /// without a null check; an empty array leaves HasData false while IsDataLoaded becomes
        /// true.
        /// </summary>
        public void ShowMatrixOutput()
        {
            if (matrix != null) matrix.SetValue(MatrixView.DataProperty, MatrixSource);
            IsDataLoaded = true;
            HasData = MatrixSource.IntersectionData.Length > 0;
        }

        /// <summary>
        /// Builds a title from the column and row paths and opens the browse-data view with the
        /// given rows and the report configuration; ReportViewContext must be set.
        /// </summary>
        public void ShowCellData(IntersectionData intersection, ReportRow[] rows)
        {
            if (intersection == null) return;
            string columnName = intersection.Column.Name;
            DataDimension parent = intersection.Column.Parent;

            // Walks up the parent chain, prefixing each ancestor: a column "North" under "Region"
            // becomes "Region > North".
            while (parent != null)
            {
                columnName = parent.Name + " > " + columnName;
                parent = parent.Parent;
            }
            string rowName = intersection.Row.Name;

            parent = intersection.Row.Parent;
            while (parent != null)
            {
                rowName = parent.Name + " > " + rowName;
                parent = parent.Parent;
            }
            // With row "Widgets" under "Products" this gives "Region > North x Products > Widgets
            // data"; a blank column name drops the "x" part, giving "Products > Widgets data".
            string dataName = string.Format("{0}{1} data", string.IsNullOrWhiteSpace(columnName) ? string.Empty : string.Format("{0} x ", columnName), string.IsNullOrWhiteSpace(rowName) ? string.Empty : rowName);
            LocalServicesHelper.DesignerService.BrowseData(dataName, this.ReportViewContext.Configuration.Columns, rows, this.ReportViewContext.Configuration.Groups, this.ReportViewContext.Configuration.Sorts, this.ReportViewContext.SubTotals);
        }

        #endregion


        #region Event Handlers

        private void OnConfigButtonClick(object sender, RoutedEventArgs e)
        {
            if (WizardHandler != null)
            {
                IMiniWizardPanel wizard = WizardHandler(sender as UIElement);
                if (wizard != null)
                {
                    // Freezes hover tracking until the wizard closes, when the Closed handler
                    // clears the flag again.
                    ignoreMouseLeave = true;
                    EventHandler closeHandler = null;
                    wizard.Closed += closeHandler = (s, args) =>
                    {
                        ignoreMouseLeave = false;
                    };
                }
            }
        }

        private void OnMatrixCellChecked(IntersectionData intersection)
        {
            if (intersection != null && CellDataLoader != null && intersection.ComputedValue.HasValue) CellDataLoader(intersection);
        }

        /// <summary>
        /// Shows a context menu for a clicked rich cell, starting with one placeholder item that
        /// holds the loader and the text "loading actions...".
        /// </summary>
        private void OnIntersectionDisplayDataSelected(RichCellItem item)
        {
            if (item == null) return;
            if (CellItemDataLoader == null) return;
            IContextMenuItemsLoader loader = CellItemDataLoader(item.DataContext as IntersectionDisplayData);
            if (loader != null)
            {
                var viewer = new ContextMenuView(new ContextMenuItem[] { new ContextMenuPlaceholderItem(loader, "loading actions...") });
                viewer.HorizontalAlignment = HorizontalAlignment.Left;
                viewer.VerticalAlignment = VerticalAlignment.Top;
                viewer.AutoCloseMenu = true;
                viewer.AutoHideMenu = true;
                viewer.Highlighted = true;
                // Marks the item as having a visible menu and freezes hover tracking; both are
                // undone together when the menu raises MenuHidden.
                item.IsMenuVisible = ignoreMouseLeave = true;
                viewer.ShowAtRight(item);
                EventHandler handler = null;
                viewer.MenuHidden += handler = (s, e) =>
                    {
                        item.IsMenuVisible = ignoreMouseLeave = false;
                    };
            }
        }

        #endregion

        #region Mouse tracking

        /// <summary>
        /// Picks between only two states; the MouseOut state is set directly by
        /// OnRootVisualMouseMove when the pointer leaves.
        /// </summary>
        private void UpdateVisualState()
        {
            if (isMouseOver)
            {
                VisualStateManager.GoToState(this, "MouseOver", true);
            }
            else
            {
                VisualStateManager.GoToState(this, "Normal", true);
            }
        }

        /// <summary>
        /// Any earlier listener is detached first so repeated mouse enters do not stack MouseMove
        /// subscriptions on the root visual.
        /// </summary>
        private void AttachToVisualRootEvents()
        {
            if (rootMouseHandler != null)
            {
                rootMouseHandler.Detach();
                rootMouseHandler = null;
            }
            rootMouseHandler = new WeakEventListener<MatrixOutputHost, object, MouseEventArgs>(this);
            rootMouseHandler.OnEventAction = (instance, source, eventArgs) => instance.OnRootVisualMouseMove(source, eventArgs);
            // The detach action removes the listener from the same root visual it was added to in
            // the next line.
            rootMouseHandler.OnDetachAction = (weakEventListener) => Application.Current.RootVisual.MouseMove -= weakEventListener.OnEvent;
            Application.Current.RootVisual.MouseMove += rootMouseHandler.OnEvent;
        }

        private void DetachFromVisualRootEvents()
        {
            if (rootMouseHandler != null)
            {
                rootMouseHandler.Detach();
                rootMouseHandler = null;
            }
        }

        /// <summary>
        /// Decides hover from pointer moves anywhere in the application, checking the configuration
        /// button first and then the matrix.
        /// </summary>
        private void OnRootVisualMouseMove(object sender, MouseEventArgs e)
        {
            if (ignoreMouseLeave) return;
            GlobalPoint gpos = new GlobalPoint(e);
            bool isCurrentlyInside = true;

            if (configButton != null)
            {
                isCurrentlyInside = gpos.IsInside(configButton);
            }

            // The matrix is only tested when the pointer is not over the button.
            if (!isCurrentlyInside)
            {
                isCurrentlyInside = matrix.PointIsInside(gpos);
            }
            // Acts only on a change: inside to outside goes to MouseOut, outside to inside goes
            // through UpdateVisualState to MouseOver.
            if (isMouseOver != isCurrentlyInside)
            {
                if (isMouseOver && !isCurrentlyInside)
                {
                    isMouseOver = isCurrentlyInside;
                    VisualStateManager.GoToState(this, "MouseOut", true);
                }
                else
                {
                    isMouseOver = isCurrentlyInside;
                    UpdateVisualState();
                }
            }
        }

        /// <summary>
        /// Hover tracking runs only when ShowConfiguration is on; entering sets MouseOver at once
        /// and then follows the pointer through the root visual.
        /// </summary>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);

            if (ShowConfiguration)
            {
                isMouseOver = true;
                UpdateVisualState();
                AttachToVisualRootEvents();
            }
        }

        /// <summary>
        /// Stops tracking and returns to Normal unless a wizard or menu is open, in which case the
        /// root listener stays attached.
        /// </summary>
        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            if (!ignoreMouseLeave && ShowConfiguration)
            {
                DetachFromVisualRootEvents();
                isMouseOver = false;
                UpdateVisualState();
            }
        }

        #endregion

        /// <summary>
        /// Ensures the error popup is shown on the UI thread: from another thread this same method
        /// is sent to the dispatcher and runs again there.
        /// </summary>
        public void HandleException(Exception ex)
        {
            if (!SilverDispatcher.IsOnUIThread)
            {
                SilverDispatcher.Send<Exception>(this.HandleException, ex);
            }
            else
                SilverErrorPopup.ShowExeption(ex);
        }

        /// <summary>
        /// IsBusy is a dependency property, so it is set directly only with dispatcher access;
        /// otherwise the assignment is queued and takes effect later.
        /// </summary>
        public void SetIsBusy(bool value)
        {
            if (this.Dispatcher.CheckAccess())
            {
                this.IsBusy = value;
            }
            else
            {
                SilverDispatcher.BeginInvoke(this, () => this.IsBusy = value);
            }
        }

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called only from property setters after their equality check.
        /// </summary>
        private void OnPropertyChanged(String propertyName)
        {
            if (this.PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

    }
}
