/*
 * Connects a PrintExportDialog to PrintExporter runs, either for a single page or for a report
 * with selectable views. The caller's rootGetter, cleanUpAction and exporterParam are stored here
 * and passed unchanged to each new PrintExporter. The dialog's print and email handlers create
 * these exporters with the view and format the user picked.
 */
using System;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor.SL;
using System.Windows;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Utilities;
using Decisions.Silverlight.UI.Dialogs;

namespace Decisions.Silverlight.UI.Export
{
    public sealed class PrintExportController<T>
    {
        private Func<Silverlight.UI.Workers.IBackgroundWorker, string, T, ISilverFormComponent> rootGetter;
        private Action<Silverlight.UI.Workers.IBackgroundWorker, ISilverFormComponent> cleanUpAction;
        private string folderId;
        private string reportId;
        private Tuple<string, string>[] views;
        private PrintExporterType defaultExportType;
        private T exporterParam;
        private bool isPage = false;

        public PrintExportController(Func<Silverlight.UI.Workers.IBackgroundWorker, string, T, ISilverFormComponent> rootGetter, Action<Silverlight.UI.Workers.IBackgroundWorker, ISilverFormComponent> cleanUpAction, T exporterParam, string folderId, PrintExporterType defaultType = PrintExporterType.Html)
        {
            if (rootGetter == null)
                throw new ArgumentNullException("containerGetter");

            this.rootGetter = rootGetter;
            this.cleanUpAction = cleanUpAction;
            this.exporterParam = exporterParam;
            this.defaultExportType = defaultType;
            this.folderId = folderId;
            // The page constructor marks the export as a page; the report constructor chains to
            // this one and then clears the flag.
            this.isPage = true;
        }

        public PrintExportController(Func<Silverlight.UI.Workers.IBackgroundWorker, string, T, ISilverFormComponent> rootGetter, Action<Silverlight.UI.Workers.IBackgroundWorker, ISilverFormComponent> cleanUpAction, T exporterParam, string reportId, Tuple<string, string>[] views, string folderId, PrintExporterType defaultType = PrintExporterType.Html) : this(rootGetter, cleanUpAction, exporterParam, folderId, defaultType)
        {
            if (string.IsNullOrWhiteSpace(reportId))
                throw new ArgumentNullException("reportId");
            this.reportId = reportId;

            // A null or empty view list is replaced by one entry named Default with an empty view
            // value, so the dialog always has an item to select.
            this.views = views != null && views.Length > 0 ? views : new[] { new Tuple<string, string>("Default", string.Empty) };
            this.isPage = false;
        }

        private PrintExportDialog dialog = null;
        public void ShowDialog()
        {
            // This class sets the dialog field but never clears it, so later calls on the same
            // controller return without opening another dialog.
            if (this.dialog != null) return;

            if (this.isPage)
                this.dialog = new PrintExportDialog(defaultExportType: this.defaultExportType);
            else
                this.dialog = new PrintExportDialog(this.reportId, this.views, this.defaultExportType);
            this.dialog.ShouldPrint += OnDialogShouldPrint;
            this.dialog.ShouldSendEmail += OnDialogShouldSendEmail;
            this.dialog.Show();
        }

        private bool OnDialogShouldPrint(string selectedView, PrintExporterType exportType)
        {            
            PrintExporter<T> exporter = new PrintExporter<T>(exportType, selectedView, this.rootGetter, this.cleanUpAction, this.folderId);
            exporter.Start(this.exporterParam);            
            // Returning true tells the dialog to close; each print click builds a new exporter.
            return true;            
        }

        private bool OnDialogShouldSendEmail(string selectedView, PrintExporterType exportType)
        {
            // HTML is refused for email; returning false keeps the dialog open so the user can
            // choose another format.
            if (exportType == PrintExporterType.Html)
            {
                MessageDialog.Warn("You cannot send html output in email.");
                return false;
            }

            // ForEmail marks this run for email; otherwise it is set up the same way as the print
            // path.
            var exporter = new PrintExporter<T>(exportType, selectedView, this.rootGetter, this.cleanUpAction, this.folderId) { ForEmail = true };
            exporter.Start(this.exporterParam);
            return true;
        }
    }
}
