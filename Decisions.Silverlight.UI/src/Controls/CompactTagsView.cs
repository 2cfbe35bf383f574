/*
 * Shows tag labels in a WrapPanel that always ends with a "+" button; the button opens the
 * drop-down, whose content is a TagSelectorDialog created on first use. The control hosts that
 * panel as its only visual child and measures and arranges it directly. AddTag keeps the id/label
 * list and the shown labels in the same order and reports the old and new label arrays through
 * TagsChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Decisions.Silverlight.UI.Controls
{
    /// <summary>
    /// The tags of an entity in one line; its drop-down (a TagSelectorDialog) adds the tag picked. TagsChanged reports
    /// each change.
    /// </summary>
    public class CompactTagsView : SilverDropDown
    {
        /// <summary>
        /// Key is the tag id and Value its label; the order matches the labels shown.
        /// </summary>
        readonly List<KeyValuePair<string, string>> tags = new List<KeyValuePair<string, string>>();
        readonly WrapPanel shown = new WrapPanel();
        TagSelectorDialog dialog;

        public CompactTagsView()
        {
            var add = new Button { Content = "+", Margin = new Thickness(2) };
            add.Click += (s, e) => OpenDropDown();
            shown.Children.Add(add);
            // The panel must be registered as a visual child for the visual-child overrides below
            // to be valid.
            AddVisualChild(shown);
        }

        /// <summary>The type of entity whose tags are offered.</summary>
        public string EntityTypeName { get; set; }

        public event EventHandler<CompactTagsViewEventArgs> TagsChanged;

        /// <summary>
        /// Returns labels, not ids.
        /// </summary>
        public string[] GetCurrentTags() => tags.Select(t => t.Value).ToArray();

        public void AddTag(string id, string label)
        {
            var old = GetCurrentTags();
            tags.Add(new KeyValuePair<string, string>(id, label));
            // Inserting at Count - 1 keeps the "+" button last; for example, with two labels and
            // the button, the new label goes in at index 2.
            shown.Children.Insert(shown.Children.Count - 1, new TextBlock { Text = label, Margin = new Thickness(2) });
            // Duplicate ids or labels are not checked, so adding a tag twice shows it twice and
            // raises the event both times.
            if (TagsChanged != null) TagsChanged(this, new CompactTagsViewEventArgs(old, GetCurrentTags()));
        }

        /// <summary>
        /// Created once and reused; Owner gives the dialog its way back to this control.
        /// </summary>
        protected override FrameworkElement ContentElement => dialog ?? (dialog = new TagSelectorDialog { Owner = this });

        protected override FrameworkElement RootElement => this;

        protected override int VisualChildrenCount => 1;

        /// <summary>
        /// The index is ignored because the panel is the only child.
        /// </summary>
        protected override System.Windows.Media.Visual GetVisualChild(int index) => shown;

        protected override Size MeasureOverride(Size constraint)
        {
            shown.Measure(constraint);
            return shown.DesiredSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            shown.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }
    }
}
