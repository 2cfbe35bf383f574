/*
 * Lets the user pick an export format and a view, then raises ShouldPrint or ShouldSendEmail with
 * the view value and the format, and closes only when the handler returns true. The page
 * constructor offers a single Page entry, and the report constructor replaces it with the caller's
 * views. The CSV option is shown and enabled only while SupportsCSVExport is true, through
 * bindings that use the dialog itself as their source.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using Decisions.Silverlight.UI.Dialogs;
using Decisions.Silverlight.UI.Controls.RichText;
using Decisions.Silverlight.UI.Controls;

namespace Decisions.Silverlight.UI.Export
{
    public partial class PrintExportDialog : SilverChildWindow
    {
        bool supportsCSVExport = false;

        public PrintExportDialog( PrintExporterType defaultExportType = PrintExporterType.Html)
        {
            this.InitializeComponent();

            // For page exports the list item is a plain string, so the click handlers find no
            // tuple and pass an empty view.
            this.cmbView.ItemsSource = new[] { "Page" };
            this.cmbView.SelectedIndex = 0;

            // Only the button for a matching default is checked here; when nothing is checked, the
            // click handlers fall back to Html.
            if (defaultExportType == PrintExporterType.Html)
                this.rbHTML.IsChecked = true;
            else if (defaultExportType == PrintExporterType.PDF)
                this.rbPDF.IsChecked = true;
            else if (defaultExportType == PrintExporterType.XLS)
                this.rbXLS.IsChecked = true;
            else if (defaultExportType == PrintExporterType.CSV)
                this.rbCSV.IsChecked = true;

            // Visibility goes through a boolean converter and IsEnabled binds directly, so a
            // hidden CSV option is also disabled; both bindings update through the
            // OnPropertyChanged call in the setter.
            this.rbCSV.SetBinding(VisibilityProperty, new System.Windows.Data.Binding("SupportsCSVExport") { Source = this, Converter = new Silverlight.UI.XamlConverters.BooleanToVisibilityConverter() });
            this.rbCSV.SetBinding(IsEnabledProperty, new System.Windows.Data.Binding("SupportsCSVExport") { Source = this });
        }


        public PrintExportDialog(string reportId, Tuple<string, string>[] views, PrintExporterType defaultExportType = PrintExporterType.Html)
            : this(defaultExportType)
        {
            // The views replace the Page entry: each tuple shows Item1 in the list and supplies
            // Item2 as the view value, and a null or empty list leaves nothing selected.
            this.cmbView.ItemsSource = views ?? new Tuple<string, string>[]{};
            this.cmbView.DisplayMemberPath = "Item1";
            this.cmbView.SelectedIndex = views != null && views.Length > 0 ? 0 : -1;
        }
        
        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        public bool SupportsCSVExport
        {
            get
            {
                return this.supportsCSVExport;
            }
            set
            {
                // An unchanged value returns early, so the bindings are notified only on real
                // changes.
                if (this.supportsCSVExport == value) return;

                this.supportsCSVExport = value;
                this.OnPropertyChanged("SupportsCSVExport");
            }
        }

        private void OnPrintButtonClick(object sender, RoutedEventArgs e)
        {
            if (this.ShouldPrint != null)
            {
                // Html is used whenever neither PDF, XLS nor CSV is checked.
                PrintExporterType type = PrintExporterType.Html;
                // The checks run in the order PDF, XLS, CSV, so the first checked option wins.
                if (this.rbPDF.IsChecked.GetValueOrDefault())
                    type = PrintExporterType.PDF;
                else if (this.rbXLS.IsChecked.GetValueOrDefault())
                    type = PrintExporterType.XLS;
                else if (this.rbCSV.IsChecked.GetValueOrDefault())
                    type = PrintExporterType.CSV;

                string view = string.Empty;
                var tuple = this.cmbView.SelectedItem as Tuple<string, string>;
                if (tuple != null)
                    view = tuple.Item2;

                // With several subscribers, the last handler's return value decides whether the
                // window closes.
                if (this.ShouldPrint(view, type)) this.Close();
            }
        }       

        private void OnEmailButtonClick(object sender, RoutedEventArgs e)
        {
            // Without an attached handler the click does nothing.
            if (this.ShouldSendEmail != null)
            {
                PrintExporterType type = PrintExporterType.Html;
                if (this.rbPDF.IsChecked.GetValueOrDefault())
                    type = PrintExporterType.PDF;
                else if (this.rbXLS.IsChecked.GetValueOrDefault())
                    type = PrintExporterType.XLS;
                else if (this.rbCSV.IsChecked.GetValueOrDefault())
                    type = PrintExporterType.CSV;

                string view = string.Empty;
                var tuple = this.cmbView.SelectedItem as Tuple<string, string>;
                if (tuple != null)
                    view = tuple.Item2;

                if (this.ShouldSendEmail(view, type)) this.Close();
            }
        }

        public event Func<string, PrintExporterType, bool> ShouldPrint;

        public event Func<string, PrintExporterType, bool> ShouldSendEmail;
    }
}
