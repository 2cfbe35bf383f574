/*
 * Property editor that fills a combo box with the distinct output names declared by the data
 * producers on the form surface, and keeps the chosen name in the edited value. The constructor
 * shows a disabled placeholder. On the first Loaded event the list is built from every producer's
 * outcome scenarios, the combo is enabled and ReadValue selects the stored name. Selection changes
 * are written back through SetValue only while the combo is enabled, so placeholder and error
 * texts can never become the value.
 */
extern alias web;
using ISilverFormDataProducer = web::Decisions.Silverlight.UI.Core.FormDesignerModel.ISilverFormDataProducer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer;
using Decisions.Silverlight.UI.Controls.PropertyGrid;
using Decisions.Silverlight.UI.Core;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Providers;

namespace Decisions.Silverlight.UI.Forms
{
    public partial class FormRuleDataSelectorEditor : EditorBase
    {
        public FormRuleDataSelectorEditor()
        {
            this.InitializeComponent();

            // start disabled because there's nothing in here yet
            this.combo.IsEnabled = false;

            // load data when we mounted and we have context
            this.combo.ItemsSource = new[] { "loading..." };
            this.combo.SelectionChanged += this.OnComboSelectionChanged;
            this.Loaded += this.OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first means the list is built once, even if the control is loaded
            // again later.
            this.Loaded -= this.OnLoaded;

            // grab our rule surface so we know what's happening on our surface
            var ruleSurface = this.GetProvidedStuff<ISilverFormSurface>();
            // On a missing surface or no producers the combo stays disabled with a message, so
            // ReadValue and selection changes do nothing.
            if (ruleSurface == null)
            {
                this.combo.ItemsSource = new[] { "form context not found" };
                return;
            }

            var methods = ruleSurface.FilterChildren<ISilverFormDataProducer>();
            if (methods.Count() == 0)
            {
                this.combo.ItemsSource = new[] { "no data producers found" };
                return;
            }

            var names = new List<string>();
            foreach (var imp in methods)
            {
                // skip null output paths
                var paths = imp.OutcomeScenarios;
                if (paths == null || paths.Length == 0)
                {
                    continue;
                }

                foreach (OutcomeScenarioData path in paths)
                {
                    if (path.OutputData == null || path.OutputData.Length == 0) continue;
                    foreach (DataDescription dd in path.OutputData)
                    {
                        // Names are kept once, in first-seen order across all producers and
                        // scenarios; e.g. outputs {a, b} and {b, c} give [a, b, c].
                        if (names.Contains(dd.Name)) continue;
                        names.Add(dd.Name);
                    }
                }

            }

            this.combo.ItemsSource = names.ToArray();
            this.combo.IsEnabled = true;
            // ReadValue returned early while the combo was disabled, so it is called here to show
            // the stored value once the list exists.
            this.ReadValue();

        }

        public override PropertyEditorLabelPlacement LabelPlacement
        {
            get { return PropertyEditorLabelPlacement.Left; }
        }

        public override void ReadValue()
        {
            if (!this.combo.IsEnabled)
            {
                return;
            }

            try
            {
                // The handler is detached so that assigning SelectedItem does not fire SetValue
                // and write back the value just read.
                this.combo.SelectionChanged -= this.OnComboSelectionChanged;
                var strings = combo.ItemsSource as string[];
                var value = this.GetValue<string>();
                // A stored name not in the list clears the selection instead of adding an unknown
                // item.
                this.combo.SelectedItem = strings != null && strings.Contains(value) ? value : null;
            }
            finally
            {
                this.combo.SelectionChanged += this.OnComboSelectionChanged;
            }
        }

        void OnComboSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!this.combo.IsEnabled) return;
            this.SetValue();
        }

        void SetValue()
        {
            // A cleared selection, or an item that is not a string, writes null.
            SetValue(this.combo.SelectedItem as string);
        }
    }
}
