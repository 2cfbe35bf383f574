/*
 * Builds a small form with a combo box of chart kinds, keyed by ChartType, and a multi-select list
 * of sub-calc field definitions. ChartInfo is computed anew on every read from the current
 * selections, so it reflects the form at the moment it is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TorveNor.Design.Report;
using TorveNor.Design.Report.SubcalcFields;

namespace Decisions.Silverlight.UI.Controls.Charting
{
    /// <summary>Picks a chart's kind and the series it shows; ChartInfo holds the choice.</summary>
    public class AddChartDialogContent : ContentControl
    {
        readonly SubCalcFieldDefinition[] definitions;
        /// <summary>
        /// Items are key/value pairs: the key (a ChartType) is the selected value and the text is
        /// what is shown.
        /// </summary>
        readonly ComboBox kinds = new ComboBox { Margin = new Thickness(2), DisplayMemberPath = "Value", SelectedValuePath = "Key" };
        readonly ListBox series = new ListBox { SelectionMode = SelectionMode.Multiple, Margin = new Thickness(2), DisplayMemberPath = "OutputName", MinHeight = 120 };

        /// <summary>
        /// By default every ChartType except NoChart is offered, each labelled with its enum name.
        /// </summary>
        public AddChartDialogContent(SubCalcFieldDefinition[] definitions)
            : this(definitions, Enum.GetValues(typeof(ChartType)).Cast<ChartType>().Where(t => t != ChartType.NoChart).Select(t => new KeyValuePair<ChartType, string>(t, t.ToString())))
        {
        }

        public AddChartDialogContent(SubCalcFieldDefinition[] definitions, IEnumerable<KeyValuePair<ChartType, string>> knownCharts)
        {
            // A null array becomes empty, so the series list is empty and AvailableSeries is never
            // null.
            this.definitions = definitions ?? new SubCalcFieldDefinition[0];
            kinds.ItemsSource = knownCharts.ToList();
            // The first offered kind starts out selected.
            kinds.SelectedIndex = 0;
            series.ItemsSource = this.definitions;
            var panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(new TextBlock { Text = "Chart:" });
            panel.Children.Add(kinds);
            panel.Children.Add(new TextBlock { Text = "Series:" });
            panel.Children.Add(series);
            Content = panel;
        }

        /// <summary>For a chart of a given kind; the kind can be changed only when allowChange is set.</summary>
        public AddChartDialogContent(ChartType chartType, SubCalcFieldDefinition[] definitions, bool allowChange)
            : this(definitions, new[] { new KeyValuePair<ChartType, string>(chartType, chartType.ToString()) })
        {
            // With a single offered kind, disabling the combo box fixes the chart to that kind.
            kinds.IsEnabled = allowChange;
        }

        public ChartInfo ChartInfo => new ChartInfo
        {
            ChartType = kinds.SelectedValue is ChartType ? (ChartType)kinds.SelectedValue : ChartType.NoChart,
            AvailableSeries = definitions,
            FieldsDefinition = series.SelectedItems.Cast<SubCalcFieldDefinition>().ToArray()
        };
    }
}
