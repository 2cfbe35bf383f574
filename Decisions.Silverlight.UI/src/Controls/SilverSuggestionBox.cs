using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Decisions.Silverlight.UI.Controls.Layers;

namespace Decisions.Silverlight.UI.Controls
{
    /// <summary>
    /// A list of suggestions shown on a layer under a search text box. With FilterSuggestions only items whose name
    /// contains the typed text are listed (at most LimitResults); Up/Down in the text box move the choice, and
    /// SelectionAction and Clicked report it.
    /// </summary>
    public class SilverSuggestionBox : SilverLayer
    {
        readonly ListBox list = new SuggestionListBox { MaxHeight = 240 };
        TextBox searchControl;

        public SilverSuggestionBox()
        {
            DataItems = new ObservableCollection<SuggestionEntity>();
            FilterSuggestions = true;
            ShowOverlay = false;
            Content = list;
            list.DisplayMemberPath = "EntityName";
            list.SelectionChanged += (s, e) => { if (SelectionAction != null) SelectionAction(this, list.SelectedItem as SuggestionEntity); };
            list.MouseLeftButtonUp += (s, e) => { if (Clicked != null) Clicked(); };
        }

        public ObservableCollection<SuggestionEntity> DataItems { get; private set; }

        public bool DetailedMode { get; set; }

        public int LimitResults { get; set; }

        public bool FilterSuggestions { get; set; }

        public bool HightlightPartialMatches { get; set; }

        public Action<SilverLayer, SuggestionEntity> SelectionAction { get; set; }

        public Action Clicked { get; set; }

        public bool AreSuggestionsVisible => IsShown;

        /// <summary>Attaches the box under the text box (with a vertical gap); navigateWithKeys lets Up/Down pick a suggestion.</summary>
        public void SetAttachedSearchControl(TextBox textBox, bool navigateWithKeys, double gap)
        {
            searchControl = textBox;
            LayoutStrategy = new AttachedLayoutStrategy(new GlobalRectangle(textBox), 0, double.NaN, double.NaN, gap, true, false);
            if (navigateWithKeys)
                textBox.PreviewKeyDown += OnSearchKeyDown;
        }

        public int CountMatches() => Matches().Count();

        public void ShowSuggestions()
        {
            list.ItemsSource = Matches().ToArray();
            Show();
        }

        public void HideSuggestions()
        {
            Close();
        }

        System.Collections.Generic.IEnumerable<SuggestionEntity> Matches()
        {
            string text = searchControl != null ? searchControl.Text ?? string.Empty : string.Empty;
            var matches = FilterSuggestions
                ? DataItems.Where(i => i.EntityName != null && i.EntityName.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0)
                : DataItems;
            return LimitResults > 0 ? matches.Take(LimitResults) : matches;
        }

        void OnSearchKeyDown(object sender, KeyEventArgs e)
        {
            if (!AreSuggestionsVisible || list.Items.Count == 0) return;
            if (e.Key == Key.Down) list.SelectedIndex = Math.Min(list.SelectedIndex + 1, list.Items.Count - 1);
            else if (e.Key == Key.Up) list.SelectedIndex = Math.Max(list.SelectedIndex - 1, 0);
        }
    }
}
