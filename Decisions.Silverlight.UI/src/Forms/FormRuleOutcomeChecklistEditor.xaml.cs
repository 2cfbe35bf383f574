/*
 * Property editor showing a multi-select list of the distinct outcome names offered by outcome
 * path providers on the form surface, kept in step with a string-array value. As in the data
 * selector, it starts disabled with a placeholder, builds the list once on Loaded, enables it and
 * calls ReadValue. ReadValue also prunes the stored value: names not in the list are dropped and
 * the trimmed array is written back. User selection changes write the selected names through
 * SetValue.
 */
extern alias web;
using ISilverFormOutcomePathProvider = web::Decisions.Silverlight.UI.Core.FormDesignerModel.ISilverFormOutcomePathProvider;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer;
using Decisions.Silverlight.UI.Core;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Providers;
using System.Windows.Controls;
using Decisions.Silverlight.UI.Controls.PropertyGrid;

namespace Decisions.Silverlight.UI.Forms
{
    public partial class FormRuleOutcomeChecklistEditor : EditorBase
    {
        public FormRuleOutcomeChecklistEditor()
        {
            this.InitializeComponent();

            // start disabled because there's nothing in here yet
            this.list.IsEnabled = false;

            // load data when we mounted and we have context
            this.list.ItemsSource = new[] { "loading..." };
            this.list.SelectionChanged += this.OnListSelectionChanged;
            this.Loaded += this.OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Removing the handler keeps the list from being rebuilt if the control is loaded
            // again.
            this.Loaded -= this.OnLoaded;

            // grab our rule surface so we know what's happening on our surface
            var ruleSurface = this.GetProvidedStuff<ISilverFormSurface>();
            // Missing surface or providers leave the list disabled with a message, so no value is
            // read or written.
            if (ruleSurface == null)
            {
                this.list.ItemsSource = new[] { "form context not found" };
                return;
            }

            var methods = ruleSurface.FilterChildren<ISilverFormOutcomePathProvider>();
            if (methods.Count() == 0)
            {
                this.list.ItemsSource = new[] { "no outcome path providers found" };
                return;
            }

            var names = new List<string>();
            foreach (var imp in methods ?? new ISilverFormOutcomePathProvider[0])
            {
                // skip null output paths
                var paths = imp.PossibleOutcomeNames;
                if (paths == null || paths.Length == 0)
                {
                    continue;
                }

                foreach (var path in paths)
                {
                    // Duplicates across providers are dropped, first-seen order kept; e.g. {Done,
                    // Cancel} and {Cancel, Retry} give [Done, Cancel, Retry].
                    if (names.Contains(path)) continue;
                    names.Add(path);
                }
            }

            this.list.ItemsSource = names.ToArray();
            this.list.IsEnabled = true;
            this.ReadValue();
        }

        public override PropertyEditorLabelPlacement LabelPlacement
        {
            get
            {
                return PropertyEditorLabelPlacement.Left;
            }
        }

        public override void ReadValue()
        {
            if (!this.list.IsEnabled) return;
            // A null stored value is treated as an empty array.
            var values = this.GetValue<string[]>();

            var addedItems = false;

            try
            {
                // The handler stays detached for the whole rebuild so Clear and each Add do not
                // write back partial selections; the pruned value is written once below.
                this.list.SelectionChanged -= this.OnListSelectionChanged;
                this.list.SelectedItems.Clear();

                // If the items are not strings, nothing matches and every stored name counts as
                // missing.
                var items = this.list.ItemsSource as IEnumerable<string> ?? new string[0];
                // E.g. stored {Done, Old} with list [Done, Cancel] selects Done, sets addedItems,
                // and the value becomes {Done}.
                foreach (var val in values ?? new string[0])
                {
                    if (items.Contains(val)) this.list.SelectedItems.Add(val);
                    // one of the values they checked off is not in our (allowed) list
                    else addedItems = true;
                }

                // the value was changed
                if (addedItems) this.SetValue();
            }
            finally
            {
                this.list.SelectionChanged += this.OnListSelectionChanged;
            }
        }

        void OnListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!this.list.IsEnabled) return;
            this.SetValue();
        }

        void SetValue()
        {
            // An empty selection writes an empty array, not null.
            var values = this.list.SelectedItems.OfType<string>().ToArray();
            SetValue(values);
        }
    }
}
