/*
 * Wraps a Silverlight DataGrid, assigned through the Grid dependency property, with a
 * CollectionViewSource that holds the rows' sorting, grouping and filtering, and mirrors row
 * selection into the IsSelected flag of SilverDataGridItem rows. Assigning Grid moves the key,
 * mouse, selection and unload handlers onto the new grid. Assigning DataSource moves the sort and
 * group change handlers onto the new view, and those handlers turn edits into
 * ColumnsSettingsChanged notifications. SetGridSettings reapplies saved widths, column order,
 * groups and sorts while isApplyingSettings mutes those notifications. Most members dereference
 * Grid directly, so it must be set before they are used.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using TorveNor.Design.Report;
using Decisions.Silverlight.UI.Themes;

namespace Decisions.Silverlight.UI.Controls.DataGrid
{
    public class SilverGridView : ContentControl, INotifyPropertyChanged
    {
        #region Protected Data & Impl Members
        /// <summary>
        /// Captured from Grid.CellStyle in UpdateStyleKey after the theme has been applied; it
        /// stays null until a style key is set.
        /// </summary>
        protected Style defaultCellStyle = null;

        /// <summary>
        /// Both are captured by UpdateStyleKey, and the HideSelection setter swaps Grid.RowStyle
        /// between them. While they are still null, HideSelection leaves RowStyle unchanged, so
        /// setting a style key before HideSelection matters.
        /// </summary>
        private Style defaultRowStyle = null, statelessRowStyle = null;
        /// <summary>
        /// Assigned only in the constructor, so the null checks on it further down do not trigger
        /// once an instance exists.
        /// </summary>
        private CollectionViewSource dataSource;
        /// <summary>
        /// Rebuilt by the left-button-down handler; OnSelectedItemsCollectionChanged copies each
        /// Add, Remove or Reset on it into Grid.SelectedItems.
        /// </summary>
        private ObservableCollection<SilverDataGridItem> selectedItems;

        /// <summary>
        /// Holds the rows that had IsSelected set just before the last grid SelectionChanged. The
        /// next left-button-down handler uses it once and clears it, which lets a selector-column
        /// click rebuild the earlier multi-selection.
        /// </summary>
        private List<SilverDataGridItem> beforeSelectionChangedItems;
        /// <summary>
        /// Each increment is paired with a decrement in a finally block, so the counter returns to
        /// zero even when the wrapped update throws.
        /// </summary>
        private int suppressSelectionChanged = 0;  // track this because the events for this are not all in the right order... in particular, ListBoxItem.OnSelected is called before DataGrid.SelectionChanged, but this is destructive in the case where not all fo the elements are selected; so we want the ability to hide the real SelectionChanged event until we're ready to raise it.
        /// <summary>
        /// Set while Ctrl or Shift temporarily switches a Single-mode grid to Extended; releasing
        /// the key reverts the mode only while this flag is still true.
        /// </summary>
        private bool showMultipleSelectionPreview = false;
        /// <summary>
        /// When true, the AllowMultipleSelection setter forces Single selection mode whatever value
        /// it is given.
        /// </summary>
        private bool isInlineEditing = false;

        //Keeps track of events raised while a grouping/sorting operation is
        //in progress(when the Grid is applying settings) and suppresses those events
        private bool isApplyingSettings = false;

        // Prevents rows from being selected
        private bool hideSelection = false;

        /// <summary>
        /// Raised through HandleItemsSelection after each grid SelectionChanged, but not while
        /// HideSelection is on.
        /// </summary>
        public event EventHandler GridSelectionChanged;
        /// <summary>
        /// Receives the first added item, or null when a change only removes items.
        /// </summary>
        public event Action<Object> SelectedItemChanged;
        /// <summary>
        /// Raised with the DataGrid, not this view, as sender, and muted while SetGridSettings
        /// runs.
        /// </summary>
        public event EventHandler GridSettingsChanged;

        /// <summary>
        /// Carries the binding paths of the columns whose sort changed; the sender is the DataGrid.
        /// </summary>
        public event EventHandler<ColumnsChangedEventArgs> ColumnsSettingsChanged;

        // Raised when the grid filter is changed
        public event EventHandler FilterChanged;

        /// <summary>
        /// In this class it is raised only for "HasGroups".
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Containing Grid

        //  The DataGrid that actually displays everything
        public System.Windows.Controls.DataGrid Grid
        {
            get { return (System.Windows.Controls.DataGrid)GetValue(GridProperty); }
            set { SetValue(GridProperty, value); }
        }
        /// <summary>
        /// The change callback moves every handler from the old grid to the new one, so replacing
        /// the grid never leaves this view listening to both.
        /// </summary>
        public static readonly DependencyProperty GridProperty = DependencyProperty.Register("Grid", typeof(System.Windows.Controls.DataGrid), typeof(SilverGridView), new PropertyMetadata(null, OnGridPropertyChanged));

        private static void OnGridPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) 
        {
            // The as-cast means a callback for any other owner type does nothing.
            SilverGridView gridView = d as SilverGridView;
            if (gridView != null)
            {
                // The old grid is unhooked first so that it stops calling into this view.
                if (e.OldValue != null)
                    gridView.UnsubscribeFromGridEvents((System.Windows.Controls.DataGrid) e.OldValue);
                if (e.NewValue != null)
                    gridView.SubscribeToGridEvents((System.Windows.Controls.DataGrid) e.NewValue);
            }
        }
        #endregion

        #region Properties
        public string GridStyleKey
        {
            get { return (string)GetValue(GridStyleKeyProperty); }
            set { SetValue(GridStyleKeyProperty, value); }
        }
        public static DependencyProperty GridStyleKeyProperty = DependencyProperty.Register("GridStyleKey", typeof(string), typeof(SilverGridView), new PropertyMetadata(OnGridStyleKeyPropertyChanged));

        private static void OnGridStyleKeyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SilverGridView gridView = (SilverGridView)d;
            if (gridView == null) return;

            // A null or non-string new value reaches UpdateStyleKey as null.
            gridView.UpdateStyleKey(e.NewValue as string);
        }

        // The impl for OnGridStyleKeyPropertyChanged
        protected virtual void UpdateStyleKey(string styleKey)
        {
            // Grid must already be assigned. The default styles are read only after the theme has
            // been applied, so they reflect the new theme and not the previous one.
            ThemeManager.SetStyleKey(this.Grid, styleKey);

            defaultCellStyle = Grid.CellStyle;
            defaultRowStyle = Grid.RowStyle;
            // Reads the grid's theme StylesCollection. Only the "StatelessRowStyle" entry is taken
            // from it, and HideSelection uses that entry.
            StylesCollection styles = (StylesCollection)Grid.GetValue(ThemeProperties.StylesProperty);
            if (styles != null)
            {
                // If the key is missing, style is null and the previous statelessRowStyle is kept
                // rather than cleared.
                var style = styles.Where(item => item.Key == "StatelessRowStyle").FirstOrDefault();
                if (style != null)
                    statelessRowStyle = style.Value;
            }
        }

        public string GroupStyleKey
        {
            get { return (string)GetValue(GroupStyleKeyProperty); }
            set { SetValue(GroupStyleKeyProperty, value); }
        }
        public static DependencyProperty GroupStyleKeyProperty = DependencyProperty.Register("GroupStyleKey", typeof(string), typeof(SilverGridView), new PropertyMetadata(OnGroupStyleKeyPropertyChanged));

        private static void OnGroupStyleKeyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SilverGridView gridView = (SilverGridView)d;
            if (gridView == null) return;

            // Clearing before adding leaves the grid with exactly one group header style, the one
            // for the new key.
            gridView.Grid.RowGroupHeaderStyles.Clear();
            gridView.Grid.RowGroupHeaderStyles.Add(ThemeManager.Instance.GetStyle(e.NewValue as string));
        }

        #endregion

        #region Grid Events
        protected virtual void SubscribeToGridEvents(System.Windows.Controls.DataGrid grid)
        {
            // Both key handlers block all keyboard handling while HideSelection is on, and
            // otherwise forward to the virtual HandleKeyDown and HandleKeyUp.
            grid.KeyDown += OnGridKeyDown;
            grid.KeyUp += OnGridKeyUp;

            // We probably don't want to use the bubbled parent event, but it is silvelight bug, that does not raise the LeftButtonDown on the column button...
            grid.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnGridMouseLeftButtonDown), true);
            // Passing true for handledEventsToo makes these handlers run even after the DataGrid
            // has already marked the mouse event handled.
            grid.AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(OnGridMouseLeftButtonUp), true);
            
            // Every grid selection change is mirrored into the rows' IsSelected flags and then
            // reported through GridSelectionChanged.
            grid.SelectionChanged += OnGridSelectionChanged;
            grid.Unloaded += OnGridUnloaded;
        }

        protected virtual void UnsubscribeFromGridEvents(System.Windows.Controls.DataGrid grid)
        {
            grid.KeyDown -= OnGridKeyDown;
            grid.KeyUp -= OnGridKeyUp;

            // RemoveHandler works with a new delegate instance because delegates compare equal by
            // target and method.
            grid.RemoveHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnGridMouseLeftButtonDown));
            grid.RemoveHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(OnGridMouseLeftButtonUp));

            grid.SelectionChanged -= OnGridSelectionChanged;
            grid.Unloaded -= OnGridUnloaded;
        }
        #endregion

        #region Constructors/Initializers
        public SilverGridView()
        {
            this.dataSource = new CollectionViewSource();
            this.selectedItems = new ObservableCollection<SilverDataGridItem>();
            // The handler is attached before anything can touch selectedItems, so every change to
            // it reaches the grid.
            selectedItems.CollectionChanged += OnSelectedItemsCollectionChanged;
            beforeSelectionChangedItems = new List<SilverDataGridItem>();

            // Starts empty; InternalFilter lets every row through until a predicate is added.
            GridFilters = new List<Predicate<object>>();
        }

        protected void InitializeGrid()
        {
            // Assigning null runs the full DataSource setter, which clears groups, sorts and
            // filters and leaves the grid bound to the view of a null source.
            DataSource = null;
            // The callback and all columns are dropped as well, so each initialization starts from
            // an empty grid.
            RefreshCallback = null;
            Columns.Clear();

            // Unless selection is hidden, a SelectorColumn is inserted at index 0. It is bound
            // two-way to IsSelected and is visible only in Extended mode. When HideSelection is
            // on, no such column is added and FrozenColumnCount is left as it was.
            if (HideSelection)
                return;

            // Setup our products' DataGrid with "default behavior":
            Grid.Columns.Insert(0
                , new SelectorColumn()
                    {
                        Binding = new Binding("IsSelected") { Mode = BindingMode.TwoWay },
                        Visibility = Grid.SelectionMode == DataGridSelectionMode.Extended ? Visibility.Visible : Visibility.Collapsed,
                        IsReadOnly = true
                    }
                );

            // Freezing one column keeps the selector column in place during horizontal scrolling.
            Grid.FrozenColumnCount = 1;
        }
        #endregion

        #region Grids Data Management
        public virtual System.Collections.IEnumerable DataSource
        {
            get => dataSource.Source as System.Collections.IEnumerable;
            // The source is compared by reference. Passing the same instance again skips the reset
            // below but still rebinds ItemsSource and raises HasGroups.
            set
            {
                // This if statement is to avoid overwhelming the grid with more events than it can deal with when the DataSource otherwise isn't changing each time
                if (dataSource.Source != value)
                {
                    // We have to make sure we UNSUBSCRIBE from the current CollectionView, otherwise we will keep a reference to the
                    // previous list of data loaded on this grid - eventually leading to a memory hog mess
                    if (CollectionView != null)
                    {
                        // Detaching from the old view keeps its events from reaching this view
                        // once it is replaced.
                        CollectionView.CollectionChanged -= OnViewCollectionChanged;
                        ((INotifyCollectionChanged)CollectionView.SortDescriptions).CollectionChanged -= OnSortDescriptionsChanged;
                        CollectionView.GroupDescriptions.CollectionChanged -= OnGroupDescriptionsChanged;
                    }

                    //clear our data bindings
                    dataSource.GroupDescriptions.Clear();
                    // The view handlers are already detached, so clearing these descriptions
                    // raises no ColumnsSettingsChanged. ClearFilters still applies against the old
                    // view and can raise FilterChanged.
                    dataSource.SortDescriptions.Clear();
                    ClearFilters();

                    if (value != null)
                    {
                        // Every SilverDataGridItem in the new source starts unselected, so no row
                        // arrives already checked in the selector column.
                        foreach (SilverDataGridItem item in value.OfType<SilverDataGridItem>())
                        {
                            item.IsSelected = false;
                        }
                    }

                    // Assigning Source builds a new View. ApplyFilter then installs InternalFilter
                    // on that view; the filter list is empty at this point, so every row passes.
                    dataSource.Source = value;
                    this.ApplyFilter();

                    // This is the corresponding binding for the -= above
                    if (CollectionView != null)
                    {
                        // These handlers are attached only after the descriptions were cleared, so
                        // the reset is not reported as a settings change.
                        CollectionView.CollectionChanged += OnViewCollectionChanged;
                        ((INotifyCollectionChanged)CollectionView.SortDescriptions).CollectionChanged += OnSortDescriptionsChanged;
                        CollectionView.GroupDescriptions.CollectionChanged += OnGroupDescriptionsChanged;
                    }
                }

                // This runs whether or not the source changed.
                Grid.ItemsSource = dataSource.View;
                this.RaiseGridPropertiesChanged();
            }
        }

        protected IDisposable DeferRefresh()
        {
            // Disposing the returned token ends the deferral. The callers wrap it in using so that
            // several description edits cause a single refresh.
            return this.dataSource.DeferRefresh();
        }
        /// <summary>
        /// Attached to the current view's CollectionChanged; the base version does nothing.
        /// </summary>
        protected virtual void OnViewCollectionChanged(Object sender, NotifyCollectionChangedEventArgs e) { }


        #endregion

        #region Grid Helper Properties
        public ICollectionView CollectionView
        {
            // This can be null while no source is set, which is why most members below check it.
            get { return dataSource.View; }
        }

        public ObservableCollection<DataGridColumn> Columns
        {
            get { return Grid.Columns; }
        }

        public int GridItemCount
        {
            get
            {
                // Enumerating the view counts only rows that pass the filter, and each call walks
                // the whole view.
                if (CollectionView == null || CollectionView.IsEmpty)
                    return 0;

                return CollectionView.Cast<object>().Count();
            }
        }

        public Action RefreshCallback { get; set; }

        public Func<String, String> GroupSummaryCallback { get; set; }

        public bool HideSelection
        {
            get { return hideSelection; }
            // Example: HideSelection set to true with statelessRowStyle still null falls through
            // to the else branch and applies defaultRowStyle. With both styles null, RowStyle is
            // not touched.
            set
            {
                hideSelection = value;

                if (hideSelection && statelessRowStyle != null)
                {
                    Grid.RowStyle = statelessRowStyle;
                }
                else if (defaultRowStyle != null)
                {
                    Grid.RowStyle = defaultRowStyle;
                }
            }
        }

        /// <summary>
        /// Ignored while HideSelection is on. A change takes effect only the next time
        /// AllowMultipleSelection is assigned.
        /// </summary>
        public virtual bool IsInlineEditing { get { return isInlineEditing; } set
            {
                if (HideSelection)
                    return;

                isInlineEditing = value;
            }
        }

        /// <summary>
        /// InternalFilter ANDs all predicates. Editing this list directly does not update the view;
        /// SetFilter, RemoveFilter and ClearFilters reapply it.
        /// </summary>
        public List<Predicate<Object>> GridFilters { get; private set; }
        #endregion
        #region Sorting
        /// <summary>
        /// Only ToggleSorting consults this; SetSort and SetGridSettings do not.
        /// </summary>
        public virtual bool CanSort(DataGridColumn column) { return column.CanUserSort; }

        public String[] SortByColumns
        {
            get
            {
                SortDescriptionCollection sortDescriptions = dataSource.SortDescriptions;
                if (sortDescriptions == null)
                    return new string[] { };

                // Property names in sort priority order, with the first being the primary sort.
                return sortDescriptions.Select(s => s.PropertyName).ToArray();
            }
        }

        /// <summary>
        /// Cycles a column through ascending, descending and then off. For a grouped column,
        /// descending goes back to ascending instead of being removed, so a grouped column keeps a
        /// sort. Example: Name not sorted gives Name ascending, the next call gives descending, and
        /// the next removes it.
        /// </summary>
        public void ToggleSorting(DataGridColumn column)
        {
             if (!CanSort(column))
                 return;

             DataGridBoundColumn boundCol = column as DataGridBoundColumn;
             if (boundCol == null)
                 return;

             // Unbound columns and columns whose binding path is empty are ignored.
             string path = GridExtensions.GetPathFromBinding(boundCol);
             if (string.IsNullOrWhiteSpace(path))
                 return;

             // SortDescription is a struct, so a miss returns the default value with a null
             // PropertyName. Path is non-empty here, so comparing PropertyName with path tells a
             // hit from a miss.
             SortDescription sd = dataSource.SortDescriptions.FirstOrDefault(s => s.PropertyName == path);

             using (this.DeferRefresh())
             {
                 if (sd.PropertyName == path)
                 {
                     int i = CollectionView.SortDescriptions.IndexOf(sd);
                     if (sd.Direction == ListSortDirection.Ascending)
                     {
                         sd = new SortDescription(path, ListSortDirection.Descending);
                         // Replacing the entry in place keeps the column's priority; appending
                         // would make it the lowest.
                         dataSource.SortDescriptions[i] = sd;
                     }
                     else if (this.IsGroupedByColumn(column))
                     {
                         sd = new SortDescription(path, ListSortDirection.Ascending);
                         dataSource.SortDescriptions[i] = sd;
                     }
                     else
                     {
                         dataSource.SortDescriptions.RemoveAt(i);
                     }
                 }
                 else
                 {
                     // A newly sorted column is appended, so it becomes the lowest-priority sort
                     // key.
                     dataSource.SortDescriptions.Add(new SortDescription(path, ListSortDirection.Ascending));
                 }
             }
        }

        public bool IsSortedByColumn(DataGridColumn column)
        {
            if (CollectionView == null)
                return false;

            DataGridBoundColumn boundCol = column as DataGridBoundColumn;
            if (boundCol == null)
                return false;

            string path = GridExtensions.GetPathFromBinding(boundCol);
            if (string.IsNullOrWhiteSpace(path))
                return false; // no TestColumn property const

            // The same default-struct comparison decides whether any sort matches the column's
            // path.
            return CollectionView.SortDescriptions.FirstOrDefault(sd => sd.PropertyName == path).PropertyName == path;
        }

        /// <summary>
        /// Returns None for an unbound column, an empty path, a missing view or an unsorted column;
        /// otherwise it maps the view's direction.
        /// </summary>
        public SortOrder GetColumnSortMode(DataGridColumn column)
        {
            DataGridBoundColumn boundCol = column as DataGridBoundColumn;
            if (boundCol == null)
                return SortOrder.None;

            string path = GridExtensions.GetPathFromBinding(boundCol);
            if (string.IsNullOrWhiteSpace(path))
                return SortOrder.None; // no TestColumn property const

            if (CollectionView == null)
                return SortOrder.None;

            SortDescription sd = CollectionView.SortDescriptions.FirstOrDefault(s => s.PropertyName == path);
            if (sd.PropertyName != path)
                return SortOrder.None;

            return sd.Direction == ListSortDirection.Ascending ? SortOrder.Ascending : SortOrder.Descending;
        }

        public void SetSort(string path, SortOrder sortOrder)
        {
            // Applies only when some bound column has the given path; the break stops after the
            // first such column.
            if (dataSource == null)
                return;

            foreach (var boundCol in Columns.OfType<DataGridBoundColumn>())
            {
                if (GridExtensions.GetPathFromBinding(boundCol) != path)
                    continue;

                SortDescription sd = dataSource.SortDescriptions.FirstOrDefault(s => s.PropertyName == path);

                // An existing entry is replaced in place or, for None, removed. A new entry is
                // appended only for Ascending or Descending, so None on an unsorted column does
                // nothing.
                if (sd.PropertyName == path)
                {
                    int i = dataSource.SortDescriptions.IndexOf(sd);
                    if (sortOrder == SortOrder.Ascending)
                    {
                        sd = new SortDescription(path, ListSortDirection.Ascending);
                        dataSource.SortDescriptions[i] = sd;
                    }
                    else if (sortOrder == SortOrder.Descending)
                    {
                        sd = new SortDescription(path, ListSortDirection.Descending);
                        dataSource.SortDescriptions[i] = sd;
                    }
                    else if (sortOrder == SortOrder.None)
                    {
                        dataSource.SortDescriptions.RemoveAt(i);
                    }
                }
                else if (sortOrder != SortOrder.None)
                {
                    sd = new SortDescription(path, sortOrder == SortOrder.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending);
                    dataSource.SortDescriptions.Add(sd);
                }

                break;
            }
        }

        /// <summary>
        /// Clears all sorts, then toggles the column. Because the collection is empty by then, the
        /// toggle adds ascending. Example: with sorts Name descending and Date ascending,
        /// SortOnlyBy(Name) leaves only Name ascending.
        /// </summary>
        public void SortOnlyBy(DataGridColumn column)
        {
            //cache off the current sorting settings
            String[] oldSortSettings = this.SortByColumns;
            using (DeferRefresh())
            {
                dataSource.SortDescriptions.Clear();
                ToggleSorting(column);
                // This is incremented after the edits, so the next OnSortDescriptionsChanged call
                // is absorbed. The old column list is reported explicitly below.
                this.SuspendSortDescriptionChanged++;
            }

            // The event is raised only if something was sorted before; it lists the old sort
            // columns, for example {"Name","Date"}.
            if (oldSortSettings.Length > 0)
                this.RaiseColumnsSettingsChanged(oldSortSettings);
        }
        //The persist settings live on the column,
        //whereas the current sort state is on the
        //collection view.
        //
        //When persist settings are changed, first
        //we resort and then we sync the view state
        //so this counter is used to track that.
        internal int SuspendSortDescriptionChanged;

        /// <summary>
        /// The counter is decremented once for each notification it absorbs and never goes below
        /// zero. Other notifications are forwarded as column setting changes.
        /// </summary>
        private void OnSortDescriptionsChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            if (this.SuspendSortDescriptionChanged > 0)
                this.SuspendSortDescriptionChanged--;
            else
                this.RaiseColumnsSettingsChanged(e);
        }

        #endregion
        #region Grouping

        /// <summary>
        /// The base returns false, so AddGrouping, SetGroup and ToggleGrouping add no grouping
        /// unless a subclass overrides this.
        /// </summary>
        public virtual bool CanGroup(DataGridColumn column) { return false; }
        public bool HasGroups
        {
            get
            {
                if (dataSource == null)
                    return false;

                return dataSource.GroupDescriptions.Count > 0;
            }
        }

        public String[] GroupByColumns
        {
            get
            {
                ObservableCollection<GroupDescription> gdSource = dataSource.GroupDescriptions;
                if (gdSource == null)
                    return new string[] { };

                // Every group description must be a PropertyGroupDescription here, because Cast
                // throws on any other kind. AddGrouping only adds that kind.
                return gdSource.Cast<PropertyGroupDescription>().Select(g => g.PropertyName).ToArray();
            }
        }

        public void SetGroup(string path)
        {
            foreach (var boundCol in this.Columns.OfType<DataGridBoundColumn>())
            {
                // SetGroup only turns grouping on and never removes it, so a second call with the
                // same path does nothing.
                if (GridExtensions.GetPathFromBinding(boundCol) != path)
                    continue;

                // we know the column we're after, so turn grouping on and exit the loop
                if (!this.IsGroupedByColumn(boundCol))
                    this.AddGrouping(boundCol);

                break;
            }
        }

        public void ToggleGrouping(DataGridColumn column)
        {
            // Grouping is switched within a single deferred refresh.
            using (dataSource.DeferRefresh())
            {
                if (IsGroupedByColumn(column))
                    RemoveGrouping(column);
                else
                    AddGrouping(column);
            }
            // After the last group is removed, a view without a current item is moved to its first
            // row.
            if (!HasGroups && CollectionView.CurrentPosition == -1)
                CollectionView.MoveCurrentToFirst();
        }

        protected void AddGrouping(DataGridColumn column)
        {
            if (!CanGroup(column))
                return;

            DataGridBoundColumn boundCol = column as DataGridBoundColumn;
            if (boundCol == null)
                return;

            string path = GridExtensions.GetPathFromBinding(boundCol);
            if (string.IsNullOrWhiteSpace(path))
                return;

            // A path is never added twice. RaiseHasGroupChanged runs even when nothing was added.
            if (dataSource.GroupDescriptions.FirstOrDefault(gd => this.IsGroupMatch(gd, path)) == null)
            {
                dataSource.GroupDescriptions.Add(new PropertyGroupDescription(path));
            }

            this.RaiseHasGroupChanged();
        }

        protected void RemoveGrouping(DataGridColumn column)
        {
            // Unlike AddGrouping, removal does not check CanGroup, so an existing grouping can
            // always be removed.
            DataGridBoundColumn boundCol = column as DataGridBoundColumn;
            if (boundCol == null)
                return;

            string path = GridExtensions.GetPathFromBinding(boundCol);
            if (string.IsNullOrWhiteSpace(path))
                return;

            GroupDescription gd = dataSource.GroupDescriptions.FirstOrDefault(g => this.IsGroupMatch(g, path));

            if (gd != null)
                dataSource.GroupDescriptions.Remove(gd);

            this.RaiseHasGroupChanged();
        }

        public void CollapseGroups()
        {
            if (CollectionView == null)
                return;
            if (CollectionView.Groups == null)
                return;

            // Top-level groups are visited from last to first, and each is scrolled into view
            // before it collapses. Passing true also collapses its subgroups.
            foreach (CollectionViewGroup group in CollectionView.Groups.Reverse())
            {
                Grid.ScrollIntoView(group, null);
                Grid.CollapseRowGroup(group, true);
            }
        }

        public void ExpandGroups()
        {
            if (CollectionView == null)
                return;
            if (CollectionView.Groups == null)
                return;

            foreach (CollectionViewGroup group in CollectionView.Groups.Reverse())
            {
                // Subgroups are expanded too. MoveCurrentToFirst runs once per group but ends at
                // the same first row.
                Grid.ExpandRowGroup(group, true);
                CollectionView.MoveCurrentToFirst();
            }
        }

        public bool IsGroupedByColumn(DataGridColumn column)
        {
            DataGridBoundColumn boundCol = column as DataGridBoundColumn;
            if (boundCol == null)
                return false;

            string path = GridExtensions.GetPathFromBinding(boundCol);
            if (string.IsNullOrWhiteSpace(path))
                return false; // no TestColumn property const

            GroupDescription gd = dataSource.GroupDescriptions.FirstOrDefault(g => this.IsGroupMatch(g, path));
            // The column counts as grouped when a PropertyGroupDescription with its binding path
            // exists.
            return gd != null; // if gd is null, this column is not part of any datasource grouping
        }

        public Int32 GetGroupOrder(DataGridColumn column)
        {
            DataGridBoundColumn boundCol = column as DataGridBoundColumn;
            if (boundCol == null)
                return -1;

            string path = GridExtensions.GetPathFromBinding(boundCol);
            if (string.IsNullOrWhiteSpace(path))
                return -1; // no TestColumn property const

            // The index is the nesting level, with 0 the outermost. Example: groups [Region, City]
            // give City 1; an unmatched column gives -1.
            for (int i = 0; i < dataSource.GroupDescriptions.Count; i++)
            {
                if (IsGroupMatch(dataSource.GroupDescriptions[i], path))
                    return i;
            }

            return -1;
        }

        protected bool IsGroupMatch(GroupDescription gd, string path)
        {
            PropertyGroupDescription pgd = gd as PropertyGroupDescription;
            if (pgd == null)
                return false;

            // Only PropertyGroupDescription entries are compared, matching by property name.
            return pgd.PropertyName == path;
        }

        private void OnGroupDescriptionsChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            this.OnGroupingChanged();
            // The args overload keeps only SortDescription items. Group changes carry group
            // descriptions, so the event it raises lists no columns.
            this.RaiseColumnsSettingsChanged(e);
        }

        protected virtual void OnGroupingChanged()
        {
            // Subclasses can override this to react to grouping changes; the base only reports
            // HasGroups.
            this.RaiseHasGroupChanged();
        }

        private void RaiseHasGroupChanged()
        {
            PropertyChanged.RaiseEvent(this, new PropertyChangedEventArgs("HasGroups"));
        }
        #endregion

        #region Filtering
        public virtual bool CanFilter(DataGridColumn column) { return false; }

        void ApplyFilter()
        {
            // Called after each change to GridFilters. FilterChanged is raised only when a view
            // exists and reports CanFilter, so with no source nothing is raised.
            if (CollectionView != null && CollectionView.CanFilter)
            {
                CollectionView.Filter = InternalFilter;
                FilterChanged.RaiseEvent(this, EventArgs.Empty);
            }
        }

        public void SetFilter(Predicate<object> filter)
        {
            // Contains uses delegate equality, so the same predicate is stored once, though the
            // filter is still reapplied.
            if (!GridFilters.Contains(filter))
                GridFilters.Add(filter);

            ApplyFilter();
        }

        public void RemoveFilter(Predicate<object> filter)
        {
            // Removing a predicate that is not in the list is harmless, and the filter is
            // reapplied anyway.
            GridFilters.Remove(filter);
            ApplyFilter();
        }

        public void ClearFilters()
        {
            GridFilters.Clear();
            ApplyFilter();
        }

        private bool InternalFilter(object row)
        {
            var result = true;
            // &= evaluates every predicate, even after one has returned false. Example: predicates
            // returning true and false reject the row; an empty list accepts it.
            foreach (var filter in this.GridFilters)
                result &= filter(row);
            
            return result;
        }
        #endregion

        #region Event Handlers : Datagrid Mouse
        // We use these events to record which rows have been selected while the MouseLeftButtonUp event
        // allows us to add them to the selectedItems collection.
        private void OnGridMouseLeftButtonDown(Object sender, MouseButtonEventArgs args)
        {
            // The handler works only for a press on a cell within a data row; header and
            // blank-area presses return early. With Ctrl or Shift held, the list stays empty, so
            // selection is left to the grid.
            DataGridColumn hitColumn = this.GetDataGridColumnFor(args);

            DataGridRow hitRow = GetDataRowForElement(args.OriginalSource as UIElement);
            if (hitColumn == null || hitRow == null)
                return;

            List<SilverDataGridItem> newSelectedItems = new List<SilverDataGridItem>();
            if (!this.IsCtrlOrShiftPressed)
            {
                if (hitRow != null)
                {
                    // For a selector-column press, the list starts from the earlier selection and
                    // toggles the grid's current item in it, but only if that item is marked
                    // selected. Example: {A,B} with B pressed gives {A}; with C pressed it gives
                    // {A,B,C}.
                    if (hitColumn is SelectorColumn)
                    {
                        newSelectedItems.AddRange(beforeSelectionChangedItems);
                        SilverDataGridItem item = this.GetSelectedItem<SilverDataGridItem>();
                        if (item != null)                          
                        {
                            if (item.IsSelected)
                            {
                                if (newSelectedItems.Contains(item))
                                    newSelectedItems.Remove(item);
                                else
                                    newSelectedItems.Add(item);                                
                            }
                        }
                    }
                    else
                    {
                        // For a press in any other column, the grid's current item alone becomes
                        // the selection; a null item is filtered out below.
                        newSelectedItems.Add(this.GetSelectedItem<SilverDataGridItem>());
                    }
                }
            }
            // The earlier selection is used at most once.
            beforeSelectionChangedItems.Clear();
            // An empty list leaves selectedItems untouched.
            if (newSelectedItems.Count == 0)
            {
                return;
            }
            this.suppressSelectionChanged++;
            try
            {
                // Clear raises Reset, which empties Grid.SelectedItems in Extended mode. Each Add
                // then pushes the item into the grid if it is not already there.
                selectedItems.Clear();
                foreach (SilverDataGridItem item in newSelectedItems.Where(x => x != null))
                {                    
                    selectedItems.Add(item);
                }               
            }
            finally
            {
                this.suppressSelectionChanged--;
            }
        }

        private void OnGridMouseLeftButtonUp(Object sender, MouseButtonEventArgs args)
        {
            // The virtual hook's return value is not used here.
            HandleMouseLeftButtonUp(args);
        }

        protected virtual bool HandleMouseLeftButtonDown(MouseButtonEventArgs args)
        {
            return false;
        }

        /// <summary>
        /// A hook for subclasses; the base does nothing and returns false.
        /// </summary>
        protected virtual bool HandleMouseLeftButtonUp(MouseButtonEventArgs args)
        {
            return false;
        }

        /// <summary>
        /// A hook for subclasses when the grid unloads; the base does nothing.
        /// </summary>
        protected virtual void OnGridUnloaded(object sender, RoutedEventArgs e)
        {
           
        }

        public void RaiseGridSettingsChanged()
        {
            // Every notification is muted while SetGridSettings applies settings.
            if (isApplyingSettings)
                return;

            GridSettingsChanged?.Invoke(this.Grid, EventArgs.Empty);
        }

        public void RaiseColumnsSettingsChanged(NotifyCollectionChangedEventArgs args)
        {
            if (isApplyingSettings)
                return;

            // changedColumns combines both the newly added sort descriptions and those that have been removed
            var changedColumns = (args.NewItems ?? new SortDescription[] { }).OfType<SortDescription>().Select(item => item.PropertyName ?? String.Empty)
                .Union((args.OldItems ?? new SortDescription[] { }).OfType<SortDescription>().Select(item => item.PropertyName ?? String.Empty)).Distinct();

            // Added and removed sort paths are merged, with a null PropertyName counted as "".
            // Example: adding a Date sort gives {"Date"}, and an event carrying Name in both lists
            // gives one "Name".
            this.RaiseColumnsSettingsChanged(changedColumns);
        }

        public void RaiseColumnsSettingsChanged(String bindingPath)
        {
            this.RaiseColumnsSettingsChanged(new string[] { bindingPath });
        }

        public void RaiseColumnsSettingsChanged(IEnumerable<string> changedColumns)
        {
            if (isApplyingSettings)
                return;

            // All overloads end here, and each checks isApplyingSettings.
            ColumnsSettingsChanged?.Invoke(this.Grid, new ColumnsChangedEventArgs(changedColumns));
        }

        //
        // Summary:
        //     Gets a value indicating whether the grid is applying settings...
        //
        // Returns:
        //     true if the grid is executing logic to apply settings; otherwise false.
        internal bool IsApplyingSettings
        {
            get { return isApplyingSettings; }
        }

        internal virtual void OnColumnWidthChanged(DataGridColumn column)
        {
            // A width change counts as a grid settings change and is likewise muted during
            // SetGridSettings.
            this.RaiseGridSettingsChanged();
        }

        public IEnumerable<DataGridColumnInfo> ColumnSettings
        {
            // The iterator is lazy, so it reads the columns' state when it is enumerated, not when
            // the property is read.
            get
            {
                foreach (DataGridColumn col in Grid.Columns)
                {
                    // The selector column is not reported. Unbound columns get an empty
                    // BindingPath, and Header must not be null because ToString is called on it.
                    if (col is SelectorColumn)
                        continue;

                    yield return new DataGridColumnInfo()
                    {
                        BindingPath = (col is DataGridBoundColumn) ? GridExtensions.GetPathFromBinding(col as DataGridBoundColumn) : String.Empty,
                        Title = col.Header.ToString(),
                        Width = col.Width.Value,
                        DisplayIndex = col.DisplayIndex,
                        SortOrder = this.GetColumnSortMode(col)
                    };
                }
            }
        }

        public void SetGridSettings(String[] groups, String[] sorts, IEnumerable<DataGridColumnInfo> columns)
        {
            if (dataSource == null)
                return;

            // we should remember the last current position on the grid prior to changing the settings
            // BUT this only matters if we're not going to end up grouped...
            // AND really even that only matters if the current position isn't the first item in the list;
            // AND, in fact, we don't even have to track the index and return to it, we can just select the first row.
            int defaultIndex = 0;
            // The current position is recorded so that, when it was -1 (no current item) and the
            // grid ends up ungrouped, the first row is made current after the refresh.
            if (CollectionView != null)
                defaultIndex = CollectionView.CurrentPosition;

            using (dataSource.DeferRefresh())
            {
                try
                {
                    // Groups and sorts are rebuilt from scratch, and their notifications are muted
                    // until the finally block.
                    isApplyingSettings = true;

                    dataSource.GroupDescriptions.Clear();
                    dataSource.SortDescriptions.Clear();

                    // this is a hack(?) but allows us to assume we didn't get a selector column and add it in... but if
                    // we have one, we start dealing with cols at 1 and not there!
                    int displayIndex = Grid.Columns[0] is SelectorColumn ? 1 : 0;

                    // The grid needs at least one column, since Grid.Columns[0] is read. Display
                    // positions start after the selector column. Columns are visited in saved
                    // DisplayIndex order, and a saved entry without a matching column still takes
                    // a position. Example: saved A, B and C, with B absent, put A at 1 and C at 3.
                    foreach (DataGridColumnInfo colSettings in (columns ?? new DataGridColumnInfo[] { }).OrderBy(item => item.DisplayIndex))
                    {
                        DataGridColumn col = Columns.OfType<DataGridBoundColumn>().Where(i => GridExtensions.GetPathFromBinding(i) == colSettings.BindingPath).FirstOrDefault();
                        if (col != null)
                        {
                            if (col.CanUserResize)
                                col.Width = new DataGridLength(colSettings.Width);
                            if (col.CanUserReorder)
                                col.DisplayIndex = displayIndex;
                        }

                        displayIndex++;
                    }

                    // Groups are applied in array order, outermost first, and only for paths bound
                    // to a column; SetGroup then depends on CanGroup.
                    foreach (String group in groups ?? new string[] { })
                    {
                        DataGridColumn col = Columns.OfType<DataGridBoundColumn>().Where(i => GridExtensions.GetPathFromBinding(i) == group).FirstOrDefault();
                        if (col != null)
                            SetGroup(group);
                    }

                    // A sort is applied only if columns has an entry with the same path, whose
                    // SortOrder is used. With columns null, no sorts are restored.
                    foreach (String sort in sorts ?? new string[] { })
                    {
                        DataGridColumnInfo colSettings = (columns ?? new DataGridColumnInfo[] { }).FirstOrDefault(item => item.BindingPath == sort);
                        if (colSettings != null)
                        {
                            DataGridColumn col = Columns.OfType<DataGridBoundColumn>().Where(i => GridExtensions.GetPathFromBinding(i) == colSettings.BindingPath).FirstOrDefault();
                            if (col != null)
                                SetSort(sort, colSettings.SortOrder);
                        }
                    }
                }
                finally
                {
                    // Resetting in finally keeps a failing apply from muting notifications
                    // permanently.
                    isApplyingSettings = false;
                }
            }

            // select the current record prior to the refresh in settings
            if (!this.HasGroups && defaultIndex == -1)
                ResetSelection();
        }

        #endregion

        #region Event Handlers : Key Press
        private void OnGridKeyUp(object sender, KeyEventArgs e)
        {
            // With selection hidden, every key event is marked handled and the virtual key
            // handlers are skipped.
            if (HideSelection)
            {
                e.Handled = true;
            }
            else
                HandleKeyUp(e);
        }

        private void OnGridKeyDown(object sender, KeyEventArgs e)
        {
            // The same applies to KeyDown.
            if (HideSelection)
            {
                e.Handled = true;
            }
            else
                HandleKeyDown(e);
        }

        protected virtual void HandleKeyUp(KeyEventArgs e)
        {
            // Releasing Ctrl or Shift reverts to Single mode only while the preview flag is still
            // set, so a grid that was Extended from the start stays Extended.
            e.Handled = false;
            if (e.Key == Key.Ctrl || e.Key == Key.Shift)
            {
                if (Grid.SelectionMode == DataGridSelectionMode.Extended && showMultipleSelectionPreview)
                {
                    // The setter also clears showMultipleSelectionPreview.
                    AllowMultipleSelection = false;
                    e.Handled = true;
                }
            }
        }

        protected virtual void HandleKeyDown(KeyEventArgs e)
        {
            e.Handled = false;
            // Pressing Ctrl or Shift in Single mode switches to Extended temporarily, which also
            // shows the selector column.
            if (e.Key == Key.Ctrl || e.Key == Key.Shift)
            {
                if (Grid.SelectionMode == DataGridSelectionMode.Single && !showMultipleSelectionPreview)
                {
                    AllowMultipleSelection = true;
                    // This must follow the setter, because the setter clears the flag.
                    showMultipleSelectionPreview = true;
                    e.Handled = true;
                }
            }
        }
        #endregion

        #region Selection
        protected bool IsCtrlOrShiftPressed
        {
            // Each modifier is tested with a bit mask, so other modifiers held at the same time do
            // not matter.
            get { return (ModifierKeys.Control == (Keyboard.Modifiers & ModifierKeys.Control)) || (ModifierKeys.Shift == (Keyboard.Modifiers & ModifierKeys.Shift)); }
        }
        public System.Collections.IList SelectedItems
        {
            // This is the grid's own list, so changes to it act on the grid directly.
            get { return Grid.SelectedItems; }
        }
        public Object SelectedItem
        {
            get { return Grid.SelectedItem; }
            set { Grid.SelectedItem = value; }
        }

        public Int32 SelectedIndex
        {
            get { return Grid.SelectedIndex; }
            set { Grid.SelectedIndex = value; }
        }

        public void ResetSelection()
        {
            // Does nothing while no source is set.
            if (CollectionView != null)
                CollectionView.MoveCurrentToFirst();
        }

        public void ScrollIntoView(Object item)
        {
            // The grid needs at least one column.
            Grid.ScrollIntoView(item, Columns[0]);
        }

        public bool AllowMultipleSelection
        {
            // Reports whether the grid is currently in Extended mode.
            get { return Grid.SelectionMode == DataGridSelectionMode.Extended; }
            set
            {
                // Ignored while selection is hidden. Inline editing forces Single mode.
                if (HideSelection)
                    return;

                Object selItem = SelectedItem;
                DataGridSelectionMode selectedMode = Grid.SelectionMode;

                if (isInlineEditing)
                    selectedMode = DataGridSelectionMode.Single;
                else
                    selectedMode = value ? DataGridSelectionMode.Extended : DataGridSelectionMode.Single;

                if (selectedMode != Grid.SelectionMode)
                    Grid.SelectionMode = selectedMode;

                // Only index 0 is checked, which is where InitializeGrid inserts the selector
                // column.
                SelectorColumn sc = Grid.Columns.Count > 0 ? Grid.Columns[0] as SelectorColumn : null;
                if (sc != null)
                {
                    sc.Visibility = Grid.SelectionMode == DataGridSelectionMode.Extended ? Visibility.Visible : Visibility.Collapsed;
                }

                // Any assignment ends the Ctrl or Shift preview.
                showMultipleSelectionPreview = false;

                // Restores the item captured above if switching modes changed SelectedItem.
                if (SelectedItem != selItem)
                    SelectedItem = selItem;
            }
        }

        private void OnGridSelectionChanged(Object sender, SelectionChangedEventArgs args)
        {
            if (HideSelection)
                return;

            SelectedItemChanged?.Invoke(args.AddedItems != null && args.AddedItems.Count > 0 ? args.AddedItems[0] : null);

            // This reassigns Extended, and the setter clears the preview flag. Later key releases
            // therefore no longer revert, so a selection made while the modifier is held keeps the
            // grid in Extended mode.
            if (IsCtrlOrShiftPressed && showMultipleSelectionPreview)
            {
                AllowMultipleSelection = true;
            }

            this.beforeSelectionChangedItems.Clear();
            // This is read from SourceCollection, so filtered-out rows count too. AddRange runs
            // the query immediately, so it captures the flags before the loops below change them.
            var itemsBeforeChange = CollectionView == null ? new SilverDataGridItem[] { } : CollectionView.SourceCollection.OfType<SilverDataGridItem>().Where(x => x.IsSelected);
            this.beforeSelectionChangedItems.AddRange(itemsBeforeChange);
            this.suppressSelectionChanged++;
            try
            {
                // remove items from select state
                foreach (SilverDataGridItem item in args.RemovedItems.OfType<SilverDataGridItem>())
                {
                    // Removals are applied before additions, so an item that appears in both lists
                    // ends up selected.
                    item.IsSelected = false;
                }

                // mark additions as selected
                foreach (SilverDataGridItem item in args.AddedItems.OfType<SilverDataGridItem>())
                {
                    item.IsSelected = true;
                }
            }
            finally
            {
                this.suppressSelectionChanged--;
            }

            // GridSelectionChanged is raised only after the flags are in sync.
            this.HandleItemsSelection();
        }

        private void OnSelectedItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Adds and removes are copied into the grid, skipping items already present or absent.
            // Replace and Move are not copied.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    if (!SelectedItems.Contains(item))
                        SelectedItems.Add(item);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                {
                    if (SelectedItems.Contains(item))
                        SelectedItems.Remove(item);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                //we reset the collection if we have chosen
                //a col that is not a selection column so
                //this is no longer a multiple selection datagrid
                if (AllowMultipleSelection)
                    this.SelectedItems.Clear();
            }
        }

        public bool ProvidesRowSelection(DataGridColumn column)
        {
            // Only the selector column selects rows by clicking.
            return column is SelectorColumn;
        }

        public virtual void SelectAll()
        {
            // Only rows in the filtered view are added, and they go straight into the grid's list
            // without touching selectedItems.
            foreach (var item in CollectionView)
            {
                if (!SelectedItems.Contains(item))
                    SelectedItems.Add(item);
            }
        }

        public virtual void SelectNone()
        {
            Object selItem = SelectedItem;
            // The Reset clears the grid's selection only in Extended mode. The previous current
            // item is then restored, so one row remains selected.
            this.selectedItems.Clear();
            SelectedItem = selItem;
        }

        protected virtual void HandleItemsSelection()
        {
            // Subclasses can override this to add behaviour on selection changes; the base raises
            // GridSelectionChanged.
            this.GridSelectionChanged.RaiseEvent(this, EventArgs.Empty);
        }
        #endregion

        #region Protected Helpers
        protected void RaiseGridPropertiesChanged()
        {
            // HasGroups is currently the only property reported.
            this.RaiseHasGroupChanged();
        }

        protected DataGridRow GetDataRowForElement(UIElement element)
        {
            if (element == null)
                return null;

            // Returns the first DataGridRow found among the element's visual ancestors, or null.
            return element.GetVisualAncestors().FirstOrDefault(e => e is DataGridRow) as DataGridRow;
        }

        protected DataGridColumn GetDataGridColumnFor(MouseButtonEventArgs args)
        {
            // The cast requires OriginalSource to be a FrameworkElement.
            DataGridColumn hitColumn = DataGridColumn.GetColumnContainingElement((FrameworkElement)args.OriginalSource);

            if (hitColumn == null)
            {
                // then it might be a checkbox or some control inside the bound cell...
                DataGridRow hitRow = GetDataRowForElement(args.OriginalSource as UIElement);
                // The fallback finds the row under the pointer and looks through its cells.
                if (hitRow != null)
                {
                    GlobalPoint gp = new GlobalPoint(args);
                    foreach (DataGridCell cell in hitRow.GetVisualDescendants().OfType<DataGridCell>())
                    {
                        // No break follows, so the last cell that GlobalPoint reports as
                        // containing the pointer decides the column.
                        if (gp.IsInside(cell))
                        {
                            hitColumn = DataGridColumn.GetColumnContainingElement(cell);
                        }
                    }
                }
            }

            return hitColumn;
        }

        public T GetSelectedItem<T>() where T : class
        {
            // Returns null when nothing is selected or the selected item is not a T.
            return Grid.SelectedItem as T;
        }

        // Helper for developers delivering their own grouping summary
        protected object GetColumnTitleByPath(string path)
        {
            // Returns the Header object of the first bound column with this path, or null when
            // none matches.
            foreach (var col in this.Columns.OfType<DataGridBoundColumn>())
            {
                if (GridExtensions.GetPathFromBinding(col) == path)
                {
                    return col.Header;
                }
            }
            return null;
        }
        #endregion
    }
}
