using System;
using System.Collections.Generic;

namespace Decisions.Silverlight.UI.Properties.Attributes
{
    /// <summary>
    /// The list a list component shows on the page: its items (display text, value), the selected ones and
    /// the selection mode. The web host renders it; the component reads and sets the selection on it.
    /// </summary>
    public class ListBoxControl
    {
        public string DisplayMemberPath { get; set; }
        public List<Tuple<string, object>> ItemsSource { get; set; }
        public Tuple<string, object> SelectedItem { get; set; }
        public List<Tuple<string, object>> SelectedItems { get; } = new List<Tuple<string, object>>();
        public SelectionMode SelectionMode { get; set; }
    }
}
