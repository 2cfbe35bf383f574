/*
 * Provides the content of a column filter popup: a text box with a filter button and a clear
 * button, reporting its outcome only through DialogResult and the DialogClosed event. The owner
 * sets FilterText and IsFilterActive before showing it, then reads DialogResult and FilterText
 * when DialogClosed fires. Enter or the filter button accepts non-empty text with result true, the
 * clear button gives false, and Escape raises DialogClosed without setting a result.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Decisions.Silverlight.UI.Themes;

namespace Decisions.Silverlight.UI.Controls.DataGrid
{
    [TemplatePart(Name = TextFilterPartName, Type = typeof(TextBox))]
    [TemplatePart(Name = ButtonClearPartName, Type = typeof(Button))]
    [TemplatePart(Name = ButtonFilterPartName, Type = typeof(Button))]
    public class SilverDataGridColumnFilter : ContentControl
    {
        private const string TextFilterPartName = "PART_TextFilter";
        private const string ButtonClearPartName = "PART_ButtonClear";
        private const string ButtonFilterPartName = "PART_ButtonFilter";

        /// <summary>
        /// Raised for accept, clear and Escape alike; the control never closes its own host, so the
        /// handler must.
        /// </summary>
        public event RoutedEventHandler DialogClosed;

        private TextBox filterTextBox;
        private Button clearButton;
        private Button filterButton;
        /// <summary>
        /// Holds the accepted text; typing does not change it until SetFilter copies the box text
        /// in.
        /// </summary>
        private string filterText;

        public SilverDataGridColumnFilter()
        {
            ThemeManager.SetStyleKey(this, "SilverDataGridColumnFilter");
            Loaded += OnLoaded;
        }

        public string FilterText
        {
            get { return filterText; }
            set
            {
                filterText = value;
                // Pushes into the text box only once the template exists; OnApplyTemplate copies
                // the value otherwise, so it may be set before or after the template is applied.
                if (filterTextBox != null) filterTextBox.Text = filterText ?? string.Empty;
            }
        }

        /// <summary>
        /// Only decides whether the clear button is enabled.
        /// </summary>
        public bool IsFilterActive { get; set; }
        /// <summary>
        /// Null until accept (true) or clear (false); it stays null on Escape.
        /// </summary>
        public bool? DialogResult { get; set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (filterTextBox != null)
            {
                filterTextBox.ClearValue(TextBox.TextProperty);
                filterTextBox.TextChanged -= OnfilterTextBoxChanged;
                filterTextBox.KeyUp -= OnFilterTextBoxKeyUp;
            }
            filterTextBox = GetTemplateChild(TextFilterPartName) as TextBox;
            if (filterTextBox != null)
            {
                filterTextBox.Text = FilterText ?? string.Empty;
                filterTextBox.TextChanged += OnfilterTextBoxChanged;
                filterTextBox.KeyUp += OnFilterTextBoxKeyUp;
            }

            if (clearButton != null) clearButton.Click -= OnClearButtonClick;
            clearButton = GetTemplateChild(ButtonClearPartName) as Button;
            if (clearButton != null) clearButton.Click += OnClearButtonClick;

            if (filterButton != null) filterButton.Click -= OnFilterButtonClick;
            filterButton = GetTemplateChild(ButtonFilterPartName) as Button;
            if (filterButton != null) filterButton.Click += OnFilterButtonClick;

            UpdateControls();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Loaded -= OnLoaded;
            // Focus goes to the text box on first load, so typing and Enter work at once.
            filterTextBox.Focus();
        }

        void OnClearButtonClick(object sender, RoutedEventArgs e)
        {
            ClearFilter();
        }

        void OnFilterButtonClick(object sender, RoutedEventArgs e)
        {
            SetFilter();
        }

        void OnfilterTextBoxChanged(object sender, TextChangedEventArgs e)
        {
            UpdateControls();
        }

        void OnFilterTextBoxKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                e.Handled = true;
                SetFilter();
            }
            else if (e.Key == Key.Escape)
            {
                e.Handled = true;
                Close();
            }
        }

        private void UpdateControls()
        {
            // The filter button needs non-empty text, so an empty box disables it; the clear
            // button depends only on IsFilterActive.
            filterButton.IsEnabled = !string.IsNullOrEmpty(filterTextBox.Text);
            clearButton.IsEnabled = IsFilterActive;
        }

        private void SetFilter()
        {
            // Empty text is ignored, so Enter in an empty box neither closes the dialog nor sets a
            // result.
            if (!string.IsNullOrEmpty(filterTextBox.Text))
            {
                FilterText = filterTextBox.Text;
                DialogResult = true;
                Close();
            }
        }
        private void ClearFilter()
        {
            DialogResult = false;
            Close();
        }
        private void Close()
        {
            if (DialogClosed != null)
                DialogClosed(this, new RoutedEventArgs());
        }
    }
}
