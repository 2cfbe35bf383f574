/*
 * Adds sort, group, filter and select-all behaviour to a data grid column header, acting on the
 * SilverGridView and column it finds when first loaded. OnApplyTemplate wires the template buttons
 * and checkbox, and OnLoaded then picks the header's mode: a row-selection column shows only the
 * checkbox, kept in step with the grid's selection, while other columns enable each button the
 * grid allows. Button clicks and plain header clicks call into the grid, and RefreshFromGrid then
 * copies the grid's sort and group state back into the buttons and the IsSortedBy and IsGroupedBy
 * properties. The text filter is held in this control and applied through FilterColumn as a row
 * predicate, and column resizes reach the grid through a 250 ms debounce timer.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using TorveNor.Design.Report;
using Decisions.Silverlight.UI.Providers;
using Decisions.Silverlight.UI.Dialogs;

namespace Decisions.Silverlight.UI.Controls.DataGrid
{
    /// <summary>
    /// OnApplyTemplate looks up each of these parts by name and wires only those it finds.
    /// </summary>
    [TemplatePart(Name = "SelectCheckBox", Type = typeof(CheckBox))]
    [TemplatePart(Name = "ButtonsPanel", Type = typeof(UIElement))]
    [TemplatePart(Name = "ActionsPanel", Type = typeof(UIElement))]
    [TemplatePart(Name = "GroupButton", Type = typeof(SilverDataGridSortActionButton))]
    [TemplatePart(Name = "SortButton", Type = typeof(SilverDataGridSortActionButton))]
    [TemplatePart(Name = "FilterButton", Type = typeof(SilverDataGridFilterActionButton))]
    public sealed class SilverDataGridColumnActions : ContentControl, INotifyPropertyChanged
    {
        SilverDataGridSortActionButton btnSort;
        SilverDataGridGroupActionButton btnGroup;
        SilverDataGridFilterActionButton btnFilter;
        CheckBox chkSelect;
        UIElement actionsPanel;
        UIElement buttonsPanel;
        bool isGroupedBy;
        bool isSortedBy;
        /// <summary>
        /// Debounces column width changes: each size change restarts it, and only the first tick
        /// after the last change tells the grid.
        /// </summary>
        DispatcherTimer delayedNotificationTimer;
        /// <summary>
        /// Position of the last left-button press on the header, relative to this control; null
        /// when no press is pending or after a click has been handled.
        /// </summary>
        Point? mouseDownPoint;
        /// <summary>
        /// Current text filter for this column; null or empty means no filter. It changes only when
        /// the filter popup closes with a result.
        /// </summary>
        string textFilter;

        public DataGridColumn Column { get; private set; }
        public SilverGridView Grid { get; private set; }

        public SilverDataGridColumnActions()
        {
            // With 250 ms, a drag that resizes the column every 50 ms yields a single
            // notification, 250 ms after the last resize.
            delayedNotificationTimer = new DispatcherTimer()
            {
                Interval = TimeSpan.FromMilliseconds(250)
            };
            delayedNotificationTimer.Tick += OnDelayedNotificationTimerTick;
            // Setup needs the visual tree, so it waits for Loaded; OnLoaded unhooks itself so it
            // runs only once.
            Loaded += OnLoaded;
        }

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            Loaded -= OnLoaded;

            // When no header is found nothing is wired, and RefreshFromGrid returns early because
            // Grid and Column stay null.
            var dgcolHeader = this.GetProvidedStuff<DataGridColumnHeader>();
            if (dgcolHeader != null)
            {
                dgcolHeader.MouseLeftButtonDown += OnMouseLeftButtonDown;
                // Registered with handledEventsToo set to true, so the button-up still arrives
                // after the header or its children mark it handled; a matching up is turned into a
                // sort.
                dgcolHeader.AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(OnMouseLeftButtonUp), true);

                Grid = this.GetProvidedStuff<SilverGridView>();
                Column = dgcolHeader.GetColumnContainingElement();

                // A row-selection column shows only the select-all checkbox and returns before
                // RefreshFromGrid, so sort, group and filter state are never read for it.
                if (Grid != null && Grid.ProvidesRowSelection(Column))
                {
                    if (chkSelect != null) chkSelect.Visibility = Visibility.Visible;
                    Grid.GridSelectionChanged += OnGridSelectionChanged;
                    Grid.FilterChanged += OnGridFilterChanged;
                    return;
                }
                else if (dgcolHeader.Content != null)
                {
                    if (Column != null && Grid != null)
                    {
                        // The buttons panel is shown only if at least one action is allowed; each
                        // button is then enabled by its own permission.
                        if (buttonsPanel != null && (Grid.CanSort(Column) || Grid.CanGroup(Column) || Grid.CanFilter(Column))) buttonsPanel.Visibility = Visibility.Visible;
                        if (btnSort != null) btnSort.IsEnabled = Grid.CanSort(Column);
                        if (btnGroup != null) btnGroup.IsEnabled = Grid.CanGroup(Column);
                        if (btnFilter != null) btnFilter.IsEnabled = Grid.CanFilter(Column);

                        // Only columns that reach this branch track grid settings changes and
                        // their own width.
                        Grid.ColumnsSettingsChanged += OnGridColumnsSettingsChanged;
                        SizeChanged += OnDataGridColumnSizeChanged;
                    }
                }
            }
            RefreshFromGrid();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Handlers on parts from an earlier template are removed before the new parts are
            // looked up, so reapplying a template leaves no double subscriptions.
            if (actionsPanel != null)
            {
                actionsPanel.MouseEnter -= OnActionPanelMouseEnter;
                actionsPanel.MouseLeave -= OnActionPanelMouseLeave;
            }
            actionsPanel = GetTemplateChild("ActionsPanel") as UIElement;
            if (actionsPanel != null)
            {
                actionsPanel.MouseEnter += OnActionPanelMouseEnter;
                actionsPanel.MouseLeave += OnActionPanelMouseLeave;
            }
            buttonsPanel = GetTemplateChild("ButtonsPanel") as UIElement;

            // Group
            if (btnGroup != null) btnGroup.Click -= OnGroupButtonClick;
            btnGroup = GetTemplateChild("GroupButton") as SilverDataGridGroupActionButton;
            if (btnGroup != null) btnGroup.Click += OnGroupButtonClick;

            // Sort
            if (btnSort != null) btnSort.Click -= OnSortButtonClick;
            btnSort = GetTemplateChild("SortButton") as SilverDataGridSortActionButton;
            if (btnSort != null) btnSort.Click += OnSortButtonClick;

            // Filter
            if (btnFilter != null) btnFilter.Click -= OnFilterButtonClick;
            btnFilter = GetTemplateChild("FilterButton") as SilverDataGridFilterActionButton;
            if (btnFilter != null) btnFilter.Click += OnFilterButtonClick;

            if (chkSelect != null)
            {
                chkSelect.Click -= OnHeaderCheckBoxClicked;
            }
            chkSelect = GetTemplateChild("SelectCheckBox") as CheckBox;
            if (chkSelect != null)
            {
                chkSelect.Click += OnHeaderCheckBoxClicked;
            }
        }

        /// <summary>
        /// Hovering the action area previews what a click would do: on the sort button only when it
        /// is ascending, and on the group and filter buttons only when they are not yet active.
        /// </summary>
        private void OnActionPanelMouseEnter(object sender, MouseEventArgs e)
        {
            if (btnSort.SortOrder == SortOrder.Ascending) btnSort.ShowNextState();
            if (!btnGroup.IsGrouped) btnGroup.ShowNextState();
            if (!btnFilter.IsFiltered) btnFilter.ShowNextState();
        }

        /// <summary>
        /// Leaving the area restores all three buttons to their real state.
        /// </summary>
        private void OnActionPanelMouseLeave(object sender, MouseEventArgs e)
        {
            btnSort.ShowCurrentState();
            btnGroup.ShowCurrentState();
            btnFilter.ShowCurrentState();
        }

        void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A click counts only when the button-up lands exactly on the press point, so any
            // mouse movement in between does not sort.
            var click = mouseDownPoint.HasValue && mouseDownPoint == e.GetPosition(this);
            if (click)
            {
                OnSort();
                mouseDownPoint = null;
                // Clearing the point stops a later button-up that has no new press from sorting
                // again.
                e.Handled = true;
            }
        }

        void OnGridFilterChanged(object sender, EventArgs e)
        {
            UpdateHeaderCheckBox();
        }

        void OnGridSelectionChanged(object sender, EventArgs e)
        {
            if (chkSelect == null) return;
            if (Column == null || Column.Visibility == Visibility.Collapsed) return;
            UpdateHeaderCheckBox();
        }

        private void UpdateHeaderCheckBox()
        {
            // Checked only when every grid item is selected: 10 of 10 checks it, 9 of 10 clears
            // it, and 0 of 0 also checks it.
            chkSelect.IsChecked = (Grid.SelectedItems.Count == Grid.GridItemCount);
        }

        void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mouseDownPoint = e.GetPosition(this);
            // Left unhandled so the press keeps routing to the header and any other handlers.
            e.Handled = false;
        }

        void OnGridColumnsSettingsChanged(object sender, ColumnsChangedEventArgs e)
        {
            // Changes raised while the grid is applying settings are ignored; otherwise only a
            // change that names this column's binding path refreshes it.
            if (Grid.IsApplyingSettings) return;

            if (e.ChangedColumns.Contains(Column.GetPathFromBinding()))
                RefreshFromGrid();
        }

        void OnGroupButtonClick(object sender, RoutedEventArgs e)
        {
            OnGroup();
        }

        void OnGroup()
        {
            if (Grid == null || Column == null) return;
            // The grid state changes first, then the local flags and buttons follow, then
            // listeners and the optional refresh callback are told; SortOnlyByThisColumn and
            // AddColumnToSorting keep the same order.
            Grid.ToggleGrouping(Column);
            RefreshFromGrid();
            Grid.RaiseGridSettingsChanged();

            if (Grid.RefreshCallback != null)
                Grid.RefreshCallback();
        }

        void OnSortButtonClick(object sender, RoutedEventArgs e)
        {
            OnSort();
        }

        void OnSort()
        {
            if (Grid == null || Column == null) return;
            // Selection columns and columns the grid will not sort ignore both header clicks and
            // the sort button.
            if (Grid.ProvidesRowSelection(Column) || !Grid.CanSort(Column)) return;
            // When another column already sorts the grid and this one does not, the user chooses
            // between adding a sub sort and replacing the sort; otherwise the sort is toggled
            // directly.
            if (!IsSortedBy && Grid.SortByColumns.Length > 0)
            {
                // With 'Name' and 'Date' sorted, the first menu item reads: Add this as a sub sort
                // to 'Name', 'Date'.
                var uiText = BuildSortedColumns();
                new ContextMenuView(new[]
                {
                    new ContextMenuItem(
                        string.Format("Add this as a sub sort to {0}", uiText),
                        menuItem => AddColumnToSorting()),
                    new ContextMenuItem(
                        string.Format("Clear {0} sort and make this primary", uiText),
                        menuItem => SortOnlyByThisColumn())
                })
                {
                    Highlighted = true,
                    AutoHideMenu = true,
                    AutoCloseMenu = true
                }.ShowAtBottom(this);
            }
            else
            {
                AddColumnToSorting();
            }
        }

        private void SortOnlyByThisColumn()
        {
            Grid.SortOnlyBy(Column);
            RefreshFromGrid();
            Grid.RaiseGridSettingsChanged();
            if (Grid.RefreshCallback != null)
                Grid.RefreshCallback();
        }

        private void AddColumnToSorting()
        {
            // Reached both when this column is already sorted and when no column is; the grid's
            // toggle decides the resulting order.
            Grid.ToggleSorting(Column);
            RefreshFromGrid();
            Grid.RaiseGridSettingsChanged();
            if (Grid.RefreshCallback != null)
                Grid.RefreshCallback();
        }

        void OnFilterButtonClick(object sender, RoutedEventArgs e)
        {
            // A new filter dialog is built on each click and seeded with the current text;
            // IsFilterActive enables its clear button.
            var columnFilter = new SilverDataGridColumnFilter();

            columnFilter.FilterText = textFilter;
            columnFilter.IsFilterActive = !string.IsNullOrEmpty(textFilter);

            // The closure reads and writes state through self, which is the same instance as this.
            SilverDataGridColumnActions self = this;
            var filterPopupWindow = new FilterPopupWindow(columnFilter, btnFilter);
            columnFilter.DialogClosed += (s, args) =>
            {
                var changed = false;
                // DialogResult true takes the typed text, false clears the filter, and null (as
                // after Escape) keeps the previous text and leaves changed false.
                if (columnFilter.DialogResult.HasValue)
                {
                    string newValue = null;
                    if (columnFilter.DialogResult.GetValueOrDefault())
                    {
                        newValue = columnFilter.FilterText;
                    }
                    else if (!columnFilter.DialogResult.GetValueOrDefault())
                    {
                        newValue = null;
                    }
                    changed = (self.textFilter != newValue);
                    self.textFilter = newValue;
                }
                filterPopupWindow.Close();
                // The grid filter is set or removed on every close using the text kept here;
                // FilterColumn reads textFilter on each row call, so it always sees the current
                // text.
                if (string.IsNullOrEmpty(self.textFilter))
                    self.Grid.RemoveFilter(self.FilterColumn);
                else
                    self.Grid.SetFilter(self.FilterColumn);

                // Selection is reset only when the text really changed, such as from "abc" to null
                // on clear.
                if (changed) self.Grid.ResetSelection();
                if (self.btnFilter != null) self.btnFilter.IsFiltered = !string.IsNullOrEmpty(self.textFilter);
            };
            filterPopupWindow.Show();
        }

        private bool FilterColumn(object row)
        {
            // The row property is found by reflection from the column's binding path on the row's
            // runtime type; a row without that property never matches.
            var pi = row.GetType().GetProperty(Column.GetPathFromBinding());
            if (pi != null)
            {
                var src = pi.GetValue(row, null);
                var str = src == null ? string.Empty : src.ToString();
                // Case-insensitive substring match in the current culture; null, empty or
                // whitespace values never match, so filter "an" matches "Banana" but not a null
                // value.
                if (!string.IsNullOrWhiteSpace(str) && str.IndexOf(textFilter, StringComparison.CurrentCultureIgnoreCase) >= 0)
                    return true;
            }
            return false;
        }

        void OnHeaderCheckBoxClicked(object sender, RoutedEventArgs e)
        {
            if (Grid == null || Column == null) return;

            var chk = sender as CheckBox;
            if (chk == null) return;

            // Checking selects every item; unchecking, to false or null, selects none.
            if (chk.IsChecked == true) Grid.SelectAll();
            else Grid.SelectNone();
        }

        void OnDataGridColumnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only a real size change restarts the debounce, and only once Grid and Column are
            // known.
            if (e.PreviousSize == e.NewSize) return;
            if (Grid != null && Column != null)
            {
                if (delayedNotificationTimer.IsEnabled)
                    delayedNotificationTimer.Stop();
                delayedNotificationTimer.Start();
            }
        }

        void OnDelayedNotificationTimerTick(object sender, EventArgs e)
        {
            // Stopping on the tick makes the timer one-shot until the next size change.
            if (delayedNotificationTimer.IsEnabled)
                delayedNotificationTimer.Stop();
            if (Grid != null && Column != null) Grid.OnColumnWidthChanged(Column);
        }

        public bool IsGroupedBy
        {
            get { return isGroupedBy; }
        }

        public bool IsSortedBy
        {
            get { return isSortedBy; }
        }

        /// <summary>
        /// Pulls sort and group state from the grid; PropertyChanged fires only for a flag whose
        /// value changed. A column without a header is skipped entirely.
        /// </summary>
        private void RefreshFromGrid()
        {
            if (Grid == null || Column == null) return;
            if (Column.Header == null) return;

            var groupedBy = Grid.IsGroupedByColumn(Column);
            if (isGroupedBy != groupedBy)
            {
                isGroupedBy = groupedBy;
                OnPropertyChanged("IsGroupedBy");
            }
            var sortedBy = Grid.IsSortedByColumn(Column);
            if (isSortedBy != sortedBy)
            {
                isSortedBy = sortedBy;
                OnPropertyChanged("IsSortedBy");
            }

            // Button visuals are refreshed on every call, even when neither flag changed.
            if (btnSort != null) btnSort.SortOrder = Grid.GetColumnSortMode(Column);
            if (btnGroup != null) btnGroup.IsGrouped = isGroupedBy;
            if (btnFilter != null) btnFilter.IsFiltered = !string.IsNullOrEmpty(textFilter);
        }

        /// <summary>
        /// Lists the headers of sorted columns in Grid.Columns order, each quoted and
        /// comma-separated, such as 'Name', 'Date'; with no sorted column it returns an empty
        /// string.
        /// </summary>
        private string BuildSortedColumns()
        {
            var uiText = new StringBuilder();
            foreach (var column in Grid.Columns)
            {
                if (Grid.IsSortedByColumn(column))
                    uiText.Append(uiText.Length > 0 ? ", " : string.Empty).AppendFormat("'{0}'", column.Header);
            }
            return uiText.ToString();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
