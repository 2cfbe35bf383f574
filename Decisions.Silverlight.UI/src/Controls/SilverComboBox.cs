/*
 * Provides a combo box that shows its selected item either as read-only text or, when incremental
 * search is on, as an editable text box with a suggestion list. The drop-down list is a
 * SilverComboDialog that is created on first open and hosted by the SilverDropDown base.
 * SelectedItem is the central state: setting it rewrites the shown text and raises
 * SelectionChanged. Typing goes the other way, matching the text against each item's display text
 * and storing the result without the callback. An ignoreTextChanged counter lets the text-changed
 * handler skip the change caused by writing text from code. EnableIncrementalSearch must be set
 * before the template is applied, because OnApplyTemplate uses it to choose which template parts
 * to wire.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Decisions.Silverlight.UI.Themes;

namespace Decisions.Silverlight.UI.Controls
{
    [TemplateVisualState(Name = "Focused", GroupName = "FocusStates")]
    [TemplateVisualState(Name = "Unfocused", GroupName = "FocusStates")]
    public class SilverComboBox : SilverDropDown
    {
        private TextBlock textBlock;
        private SilverComboDialog dialog;
        private ToggleButton dropDownButton;
        private Button resetButton;
        private Grid indicatorHost;
        private SilverSpinner busyIndicator;

        private TextBox textBox;
        private SilverSuggestionBox searchSuggestion;
        private SuggestionEntity selectedSuggestion;
        private int ignoreTextChanged;
        private bool enableIncrementalSearch;
        private bool shouldCloseSuggestions;

        public event EventHandler SilverComboTextBoxTextChangeEvent;
        public event SelectionChangedEventHandler SelectionChanged;

        public SilverComboBox()
        {
            ThemeManager.SetStyleKey(this, "SilverComboBox");
        }

        // Dialog style dependency property.
        public static readonly DependencyProperty DialogStyleProperty =
            DependencyProperty.Register("DialogStyle", typeof(Style), typeof(SilverComboBox), null);
        public Style DialogStyle
        {
            get { return (Style)GetValue(DialogStyleProperty); }
            set { SetValue(DialogStyleProperty, value); }
        }

        // Selected item dependency property.
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(SilverComboBox), new PropertyMetadata(null, OnSelectedItemChanged));
        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }
        /// <summary>
        /// Skips the text refresh while handlers are suspended, but SelectionChanged is still
        /// raised with the old and new values.
        /// </summary>
        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SilverComboBox combobox = d as SilverComboBox;
            if (combobox == null) return;
            if (!combobox.AreHandlersSuspended()) combobox.UpdateDisplayedText();
            combobox.RaiseSelectedItemsChanged(e.OldValue, e.NewValue);
        }

        // ItemsSource dependency property.
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(SilverComboBox), new PropertyMetadata(null, OnItemsSourceChanged));
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set
            {
                // A null value is counted as an empty array, so the log shows 0 rather than
                // failing.
                Debug.WriteLine("SilverComboBox: Setting ItemsSource. {0} items.", (value ?? new object[0]).Count());
                SetValue(ItemsSourceProperty, value);
            }
        }
        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SilverComboBox combobox = d as SilverComboBox;
            if (combobox == null) return;
            combobox.UpdateItemsSource();
        }

        // Selected index dependency property.
        public static readonly DependencyProperty SelectedIndexProperty =
            DependencyProperty.Register("SelectedIndex", typeof(int), typeof(SilverComboBox), new PropertyMetadata(-1, OnSelectedIndexChanged));
        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }
        /// <summary>
        /// Finds the element at the new index by walking ItemsSource in order, because IEnumerable
        /// has no indexer. For example, index 2 selects the third element. An index of -1, or one
        /// past the end, sets SelectedItem to null. Nothing happens while ItemsSource is null.
        /// </summary>
        private static void OnSelectedIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SilverComboBox combobox = d as SilverComboBox;
            if (combobox == null) return;
            if (combobox.ItemsSource == null) return;
            object item = null;
            if ((int)e.NewValue > -1)
            {
                int index = 0;
                foreach (var element in combobox.ItemsSource)
                {
                    if (index == (int)e.NewValue)
                    {
                        item = element;
                        break;
                    }
                    index++;
                }
            }
            combobox.SelectedItem = item;
        }

        // Display member path dependency property.
        public static readonly DependencyProperty DisplayMemberPathProperty =
            DependencyProperty.Register("DisplayMemberPath", typeof(string), typeof(SilverComboBox), null);
        public string DisplayMemberPath
        {
            get { return (string)GetValue(DisplayMemberPathProperty); }
            set { SetValue(DisplayMemberPathProperty, value); }
        }
        
        // Is busy dependency property.
        public static readonly DependencyProperty IsBusyProperty =
            DependencyProperty.Register("IsBusy", typeof(bool), typeof(SilverComboBox), new PropertyMetadata(false, OnIsBusyChanged));
        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }
        private static void OnIsBusyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SilverComboBox combobox = d as SilverComboBox;
            if (combobox != null)
            {
                if (e.OldValue != e.NewValue)
                     combobox.UpdateActivityIndicator();
            }
        }

        // Auto filter suggestions dependency property.
        public static readonly DependencyProperty AutoFilterSuggestionsProperty =
            DependencyProperty.Register("AutoFilterSuggestions", typeof(bool), typeof(SilverComboBox), new PropertyMetadata(true, OnAutoFilterSuggestionsChanged));

        public bool AutoFilterSuggestions
        {
            get { return (bool)base.GetValue(AutoFilterSuggestionsProperty); }
            set { base.SetValue(AutoFilterSuggestionsProperty, value); }
        }
        /// <summary>
        /// Forwards the new value to the suggestion box if one exists. A value set before the
        /// template is applied is picked up in OnApplyTemplate instead.
        /// </summary>
        private static void OnAutoFilterSuggestionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SilverComboBox combobox = d as SilverComboBox;
            if (combobox != null && combobox.searchSuggestion != null)
                combobox.searchSuggestion.FilterSuggestions = (bool)e.NewValue;
        }

        // Hightlight partial matches dependency property.
        public static readonly DependencyProperty HightlightPartialMatchesProperty =
            DependencyProperty.Register("HightlightPartialMatches", typeof(bool), typeof(SilverComboBox), new PropertyMetadata(true, OnHightlightPartialMatchesChanged));

        public bool HightlightPartialMatches
        {
            get { return (bool)base.GetValue(HightlightPartialMatchesProperty); }
            set { base.SetValue(HightlightPartialMatchesProperty, value); }
        }
        private static void OnHightlightPartialMatchesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SilverComboBox combobox = d as SilverComboBox;
            if (combobox != null && combobox.searchSuggestion != null)
                combobox.searchSuggestion.HightlightPartialMatches = (bool)e.NewValue;
        }

        // Enable incremental search dependency property.
        public bool EnableIncrementalSearch
        {
            get
            {
                return enableIncrementalSearch;
            }
            set
            {
                enableIncrementalSearch = value;
                UpdateStyle(value);
            }
        }

	    /// <summary>
	    /// When true, text that matches no item and a reset click keep the current selection
	    /// instead of clearing it.
	    /// </summary>
	    public bool IgnoreNulls { get; set; }

	    #region Overrides of SilverDropDown

        /// <summary>
        /// Sets the base drop-down's placement fields. The left and top offsets stay NaN, right and
        /// bottom get 0 and 1, and alignment is top/right with the same width as the control.
        /// </summary>
        protected override void InitializeContent()
        {
            base.InitializeContent();
            offsetLeft = offsetTop = double.NaN;
            offsetRight = 0;
            offsetBottom = 1;
            verticalAlignment = VerticalAlignment.Top;
            horizontalAlignment = HorizontalAlignment.Right;
            makeSameWidth = true;
        }
        protected override FrameworkElement ContentElement
        {
            // Null until ToggleDropDown first creates the dialog.
            get { return dialog; }
        }
        protected override FrameworkElement RootElement
        {
            get { return this; }
        }

	    #endregion

	    #region Override Event Handlers and Property Changed Handlers

		/// <summary>
		/// Each template part has its handlers detached before it is looked up again, so applying
		/// the template again does not subscribe twice. In editable mode a new suggestion box is
		/// created whenever PART_TextBox is found.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			if (dropDownButton != null) dropDownButton.Click -= OnDropDownButtonClick;
            dropDownButton = (ToggleButton)GetTemplateChild("PART_DropDownButton");
			if (dropDownButton != null) dropDownButton.Click += OnDropDownButtonClick;

            #region Auto-Suggestion
			if (EnableIncrementalSearch)
            {
                if (searchSuggestion != null)
                {
                    searchSuggestion.SelectionAction = null;
                    searchSuggestion.Clicked = null;
                }

                if (textBox != null)
                {
                    textBox.TextChanged -= OnTextBoxTextChanged;
                    textBox.KeyUp -= OnSearchTextBoxKeyUp;
                }

                textBox = (TextBox)GetTemplateChild("PART_TextBox");
                if (textBox != null)
                {
                    textBox.TextChanged += OnTextBoxTextChanged;
                    textBox.KeyUp += OnSearchTextBoxKeyUp;
                    // The suggestion box shows at most 10 entries, in simple (non-detailed) mode.
                    searchSuggestion = new SilverSuggestionBox()
                    {
                        DetailedMode = false,
                        LimitResults = 10,
                    };
                    searchSuggestion.SetAttachedSearchControl(textBox, true, 0);
                }

                if (searchSuggestion != null)
                {
                    searchSuggestion.SelectionAction = SuggestionBoxSelectionHandler;
                    searchSuggestion.Clicked = SuggestionBoxClicked;
                    searchSuggestion.AutoClose = true;
                    searchSuggestion.FilterSuggestions = AutoFilterSuggestions;
                    searchSuggestion.HightlightPartialMatches = HightlightPartialMatches;
                }
            }
            else
            {
                textBlock = (TextBlock)GetTemplateChild("PART_TextBlock");
            }
			#endregion

			if (resetButton != null) resetButton.Click -= OnResetButtonClick;
            resetButton = GetTemplateChild("PART_ResetButton") as Button;
			if (resetButton != null) resetButton.Click += OnResetButtonClick;

	        if (indicatorHost != null)
	        {
	            indicatorHost.Children.Clear();
	            busyIndicator = null;
	        }

	        indicatorHost = GetTemplateChild("PART_IndicatorHost") as Grid;
	        if (indicatorHost != null)
	        {
                busyIndicator = new SilverSpinner();
                ThemeManager.SetStyleKey(busyIndicator, "DesignerSilverSpinner");
                indicatorHost.Children.Add(busyIndicator);
	        }

            // Arms the skip counter so the text change from showing the selected item's text does
            // not run matching again. The counter is only raised from zero, so it stays at most 1.
            if (SelectedItem != null)
            {
                if (ignoreTextChanged == 0) ignoreTextChanged++;
            }
			UpdateDisplayedText();
		    // Passes true so the suggestion list is filled without being opened.
		    SetupSuggestionDataItems(true);
		}

        public string GetSelectedItemText()
        {
            return GetItemText(SelectedItem);
        }

        /// <summary>
        /// Prefers the text block over the text box and returns an empty string when neither
        /// template part exists.
        /// </summary>
        public string GetText()
        {
            if (textBlock != null) return textBlock.Text;
            else if (textBox != null) return textBox.Text;
            else return string.Empty;
        }

        /// <summary>
        /// A null item gives an empty string. With DisplayMemberPath set, the member's value is
        /// read and converted with Convert.ToString, so a null member value also gives an empty
        /// string. Otherwise ToString is used.
        /// </summary>
        private string GetItemText(object item)
        {
            string text = string.Empty;
            if (item != null)
            {
                text = DisplayMemberPath != null ? Convert.ToString(item.GetValue(DisplayMemberPath)) : item.ToString();
            }
            return text;
        }

        private void UpdateStyle(bool isEnableIncrementalSearch)
        {
            if (isEnableIncrementalSearch)
                ThemeManager.SetStyleKey(this, "EditableSilverComboBox");
        }

        /// <summary>
        /// The F4 and Down shortcuts only work in editable mode (searchSuggestion exists) and only
        /// while no suggestions are showing. Down only opens the list, never closes it.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (searchSuggestion != null && !searchSuggestion.AreSuggestionsVisible)
            {
                if (e.Key == Key.F4)
                {
                    ToggleDropDown();
                    e.Handled = true;
                }
                if (e.Key == Key.Down && !shown)
                {
                    ToggleDropDown(); //goes to dialog
                    e.Handled = true;
                }
            }
            if (e.Key == Key.Tab)
            {
                if (searchSuggestion != null && searchSuggestion.AreSuggestionsVisible) searchSuggestion.HideSuggestions();
            }
            // Records at key-down whether suggestions were open, so OnKeyUp knows to hide them and
            // mark the key handled.
            if (e.Key == Key.Escape)
            {
                shouldCloseSuggestions = searchSuggestion != null && searchSuggestion.AreSuggestionsVisible;
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (e.Key == Key.Escape)
            {
                if (shouldCloseSuggestions)
                {
                    searchSuggestion.HideSuggestions();
                    shouldCloseSuggestions = false;
                    e.Handled = true;
                }
                // Escape also closes an open drop-down list, independently of the suggestion list.
                if (shown)
                {
                    CloseDropDown();
                    e.Handled = true;
                }
            }
        }

        #region Incremental search

        /// <summary>
        /// Only remembers the highlighted entry. The selection is committed in
        /// SuggestionBoxClicked.
        /// </summary>
        private void SuggestionBoxSelectionHandler(Layers.SilverLayer layer, SuggestionEntity entity)
        {
            selectedSuggestion = entity;
        }

        /// <summary>
        /// Commits the remembered suggestion. If its text equals the current selection's text, only
        /// the shown text is restored, for example after partial typing. In every case the
        /// suggestion list is hidden at the end.
        /// </summary>
        private void SuggestionBoxClicked()
        {
            if (textBox != null && selectedSuggestion != null)
            {
                object oldItem = SelectedItem;
                string oldText = GetSelectedItemText();
                string newText = GetItemText(selectedSuggestion.Tag);
                if (oldText.Equals(newText))
                {
                    UpdateDisplayedText();
                }
                else
                {
                    // Stored without the property callback, so the text is refreshed and the event
                    // is raised once, with the old and new items as values.
                    this.SetValueNoCallback(SelectedItemProperty, selectedSuggestion.Tag);
                    UpdateDisplayedText();
                    RaiseSelectedItemsChanged(oldItem, selectedSuggestion.Tag);
                }
                // Cleared so that a later click with nothing highlighted does not commit the old
                // suggestion again.
                selectedSuggestion = null;
                textBox.Focus();
            }
            searchSuggestion.HideSuggestions();
        }

        /// <summary>
        /// Finds the first item whose display text equals the typed text exactly, with case
        /// sensitivity. With items "Apple" and "Apricot", typing "Ap" matches nothing and typing
        /// "Apple" selects Apple. The result is stored without the callback, so typing neither
        /// rewrites the text nor raises SelectionChanged.
        /// </summary>
        private void UpdateSelectedItem()
        {
            if (textBox == null) return;
            
            object selectedItem = null;
            string text = GetText();
            if (!string.IsNullOrEmpty(text))
            {
                if (ItemsSource != null)
                {
                    foreach (var item in ItemsSource)
                    {
                        if (text.Equals(GetItemText(item)))
                        {
                            selectedItem = item;
                            break;
                        }
                    }
                }
            }

            // With IgnoreNulls, text that matches no item leaves the previous selection in place.
            if (selectedItem == null && IgnoreNulls)
                return;

            this.SetValueNoCallback(SelectedItemProperty, selectedItem);
        }

        /// <summary>
        /// Rebuilds the suggestion entries from ItemsSource, skipping items whose display text is
        /// empty. Each entry's Tag holds the item itself, which SuggestionBoxClicked later assigns
        /// to SelectedItem.
        /// </summary>
        private void SetupSuggestionDataItems(bool isInitializing = false)
        {
            if (searchSuggestion == null) return;
            searchSuggestion.DataItems.Clear();
            foreach (var item in ItemsSource ?? new IEnumerable[0])
            {
                string text = GetItemText(item);
                if (!string.IsNullOrEmpty(text)) searchSuggestion.DataItems.Add(new SuggestionEntity() { EntityName = text, Tag = item });
            }
            Debug.WriteLine("SilverComboBox: Updated suggestion. {0} suggestion available.", searchSuggestion.DataItems.Count);

            if (!isInitializing)
            {
                UpdateSuggestions();
            }
        }

        /// <summary>
        /// With no selection, suggestions are always shown. If the text still equals the selected
        /// item's text, the list is only shown when more than one entry matches. For example, "App"
        /// matches both "App" and "Apple". Otherwise the list is shown if anything matches and
        /// hidden if nothing does.
        /// </summary>
        private void UpdateSuggestions()
        {
            if (SelectedItem == null)
            {
                searchSuggestion.ShowSuggestions();
            }
            else
            {
                int count = searchSuggestion.CountMatches();
                Debug.WriteLine("SilverComboBox: Found {0} matches.", count);

                if (GetSelectedItemText().Equals(GetText()))
                {
                    if (count > 1)
                        searchSuggestion.ShowSuggestions();
                    else if (searchSuggestion.AreSuggestionsVisible)
                        searchSuggestion.HideSuggestions();
                }
                else if (count > 0)
                {
                    searchSuggestion.ShowSuggestions();
                }
                else
                {
                    searchSuggestion.HideSuggestions();
                }
            }
        }

        /// <summary>
        /// The flow is: consume one pending skip, or else update the selection from the text. Then
        /// either hand the change to external subscribers or refresh the suggestions.
        /// </summary>
        private void OnTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            var apd = sender as DependencyObject;
            if (apd != null && apd.AreHandlersSuspended()) return;
            if (ignoreTextChanged > 0)
            {
                ignoreTextChanged--;
            }
            else
            {
                // Empty text clears the selection through the property, so SelectionChanged is
                // raised, unless IgnoreNulls is set.
                if (!IgnoreNulls && string.IsNullOrEmpty(textBox.Text))
                    SelectedItem = null;
                else UpdateSelectedItem();

                // When a subscriber listens for text changes, the suggestion list is hidden and
                // the event is raised instead of updating suggestions locally.
                if (CanRaiseTextChangedEvent())
                {
                    searchSuggestion.HideSuggestions();
                    RaiseTextChangedEvent();
                }
                else
                {
                    UpdateSuggestions();
                }
            }
        }

        private void OnSearchTextBoxKeyUp(object sender, KeyEventArgs e)
        {
            // Enter commits the highlighted suggestion, but only while the list is visible.
            if (e.Key == Key.Enter)
            {
                if (searchSuggestion != null && searchSuggestion.AreSuggestionsVisible)
                {
                    SuggestionBoxClicked();
                    e.Handled = true;
                }
            }
        }
        #endregion

        /// <summary>
        /// With IgnoreNulls, the reset restores the selected item's text instead of clearing.
        /// Otherwise the selection is cleared through the property, which raises SelectionChanged,
        /// and the text box is emptied.
        /// </summary>
        private void OnResetButtonClick(object sender, RoutedEventArgs e)
		{
            if (IgnoreNulls)
            {
                if (SelectedItem != null)
                    UpdateText(GetSelectedItemText());
            }
            else { 
                SelectedItem = null;
                if (textBox != null) textBox.Text = string.Empty;
                if (CanRaiseTextChangedEvent()) RaiseTextChangedEvent();
            }
		}

        /// <summary>
        /// Each value is wrapped in a one-element list, so a null old or new item still gives a
        /// list holding one null.
        /// </summary>
        private void RaiseSelectedItemsChanged(object oldValue, object newValue)
        {
            if (SelectionChanged != null)
            {
                List<object> lstOldValue = new object[] { oldValue }.ToList();
                List<object> lstNewValue = new object[] { newValue }.ToList();
                SelectionChanged(this, new SelectionChangedEventArgs(Selector.SelectionChangedEvent, lstOldValue, lstNewValue));
            }
        }

        private bool CanRaiseTextChangedEvent()
        {
            return this.SilverComboTextBoxTextChangeEvent != null;
        }

        private void RaiseTextChangedEvent()
        {
            if (SilverComboTextBoxTextChangeEvent != null)
                SilverComboTextBoxTextChangeEvent(this, EventArgs.Empty);
        }

        private void OnDropDownButtonClick(object sender, RoutedEventArgs e)
        {
            ToggleDropDown();
        }

		/// <summary>
		/// On first open, the dialog is created with this control as owner and loads its data.
		/// Later opens only resynchronise its selection with SelectedItem. Focus moves to the list
		/// once its template part exists.
		/// </summary>
		private void ToggleDropDown()
		{
			if (!shown)
			{
				if (dialog == null)
				{
					dialog = new SilverComboDialog() { Owner = this };
					dialog.Style = DialogStyle;
					dialog.RefreshData();
				}
				else
				{
					dialog.RefreshSelection();
				}
                OpenDropDown();
                if (dialog.listBox != null)
                {
                    dialog.listBox.Focus();
                }
			}
			else
			{
				CloseDropDown();
			}
		}

		protected override void OnGotFocus(RoutedEventArgs e)
		{
			base.OnGotFocus(e);
			UpdateControlState();
		}

		/// <summary>
		/// If focus moved into a suggestion list item, the base handling and the visual-state
		/// update are skipped, so clicking a suggestion does not count as leaving the control. With
		/// IgnoreNulls, unmatched typed text is replaced by the selected item's text.
		/// </summary>
		protected override void OnLostFocus(RoutedEventArgs e)
		{
            var elem = FocusManager.GetFocusedElement();
            if (!(elem is SuggestionListBoxItem))
            {
                if (IgnoreNulls) UpdateDisplayedText();
                base.OnLostFocus(e);
                UpdateControlState();
            }
		}

	    /// <summary>
	    /// Returns focus to the text box in editable mode after the list closes.
	    /// </summary>
	    protected override void OnDropDownClosed()
        {
            base.OnDropDownClosed();
            if (textBox != null)
            {
                textBox.Focus();
            }
        }

	    #endregion

        private void UpdateDisplayedText()
		{
            UpdateText(GetSelectedItemText());
		}

        /// <summary>
        /// The text block is set directly. The text box is written without the callback, and only
        /// if its text differs. The skip counter is armed and the caret is moved to the end.
        /// </summary>
        private void UpdateText(string text)
        {
            if (textBlock != null) textBlock.Text = text;
            if (textBox != null)
            {
                if (textBox.Text != text)
                {
                    textBox.SetValueNoCallback(TextBox.TextProperty, text);
                    if (ignoreTextChanged == 0) ignoreTextChanged++;
                    if (!string.IsNullOrEmpty(text)) textBox.Select(text.Length, 0);
                }
            }
        }

	    /// <summary>
	    /// Rebuilds the suggestions, which may open them because this is not initialization, and
	    /// rebinds the dialog list if it has been created.
	    /// </summary>
	    private void UpdateItemsSource()
		{
            SetupSuggestionDataItems();
            if (dialog != null) dialog.RefreshData();
		}

        private void UpdateActivityIndicator()
        {
            if (indicatorHost == null && busyIndicator == null) return;
            if (IsBusy)
            {
                indicatorHost.Visibility = Visibility.Visible;
                busyIndicator.IsSpinning = true;
            }
            else
            {
                busyIndicator.IsSpinning = false;
                indicatorHost.Visibility = Visibility.Collapsed;
            }
        }

        public Color FocusedShadowColor
        {
            get { return (Color)GetValue(FocusedShadowColorProperty); }
            set { SetValue(FocusedShadowColorProperty, value); }
        }

        public static readonly DependencyProperty FocusedShadowColorProperty =
            DependencyProperty.Register("FocusedShadowColor", typeof(Color), typeof(SilverComboBox), new PropertyMetadata(Colors.Transparent));

	    /// <summary>
	    /// Caches the last applied state so VisualStateManager is only called on a transition
	    /// between Focused and Unfocused.
	    /// </summary>
	    private string lastVisualState;
        private void UpdateControlState()
        {
            var state = HasFocus() ? "Focused" : "Unfocused";
            if (lastVisualState != state)
            {
                lastVisualState = state;
                VisualStateManager.GoToState(this, lastVisualState, true);
            }
        }

        /// <summary>
        /// The control counts as focused when the focused element is the control itself or has it
        /// among its visual ancestors, for example its inner text box.
        /// </summary>
        private bool HasFocus()
        {
            bool focus = false;
            var focusedControl = FocusManager.GetFocusedElement() as FrameworkElement;
            if (focusedControl != null)
            {
                focus = Equals(focusedControl) ||
                        focusedControl.GetVisualAncestors().Contains(this);
            }
            return focus;
        }
    }
}
