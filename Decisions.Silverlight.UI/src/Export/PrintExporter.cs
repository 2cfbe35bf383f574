/*
 * Runs one export of a form component to HTML, PDF or Excel through the print-export service,
 * showing progress in a BackgroundWorker window. Start moves itself onto the UI thread, opens the
 * window and hands DoWork to a separate thread. DoWork gets the root component from the supplied
 * getter and, if the root implements IPrintExport, asks it for an ExportElement. It then starts
 * the matching service job and polls until a result folder id comes back. That id becomes a link
 * button built by ShowLink or, when ForEmail is set, goes to an email dialog; any exception in
 * DoWork closes the window and shows an error popup through ShowError.
 */
#region

using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using TorveNor;
using TorveNor.SL;
using TorveNor.Design.Page;
using TorveNor.ServiceLayer;
using Decisions.Silverlight.UI.Controls;
using Decisions.Silverlight.UI.Controls.Workers;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Dialogs;
using Decisions.Silverlight.UI.Themes;
using Decisions.Silverlight.UI.Workers;
using TorveNor.Design.Page.Layouts;

#endregion

namespace Decisions.Silverlight.UI.Export
{
    public sealed class PrintExporter<T>
    {
        #region Static Members
        #endregion

        #region Members

        private readonly PrintExporterType exportType;

        /// <summary>
        /// Called on the background thread with the worker, the selected view and the Start
        /// argument, and must return the component to export; a null getter makes the constructor
        /// throw.
        /// </summary>
        private readonly Func<IBackgroundWorker, String, T, ISilverFormComponent> rootGetter;
        /// <summary>
        /// Optional; when non-null it runs after the export step with the same worker and root,
        /// also when no export was produced.
        /// </summary>
        private readonly Action<IBackgroundWorker, ISilverFormComponent> cleanUpAction;

        /// <summary>
        /// Passed into the PrintExportContext the root exports with; inside DoWork a local folderId
        /// shadows this field and holds the id the service returns instead.
        /// </summary>
        private readonly string folderId;
        private readonly String selectedView;

        #endregion

        #region Constructors

        /// <summary>
        /// selectedView goes both to rootGetter and to the export context.
        /// </summary>
        public PrintExporter(PrintExporterType type, String selectedView, Func<IBackgroundWorker, String, T, ISilverFormComponent> rootGetter, Action<IBackgroundWorker, ISilverFormComponent> cleanUpAction, string folderId)
        {
            if (rootGetter == null)
                throw new ArgumentNullException("containerGetter");

            this.exportType = type;

            this.rootGetter = rootGetter;
            this.cleanUpAction = cleanUpAction;

            this.folderId = folderId;

            this.selectedView = selectedView;

            ForEmail = false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// When true, Start titles the window as an email view, and DoWork skips the link, closes
        /// the window and opens SendPrintExportAsEmailDialog with the result folder id; set it
        /// before calling Start.
        /// </summary>
        public bool ForEmail { get; set; }
        #endregion

        #region Methods

        public void Start(T param)
        {
            // Calls from other threads are re-sent to the UI thread and return at once, so the
            // window is always created on the UI thread.
            if (!SilverDispatcher.IsOnUIThread)
            {
                SilverDispatcher.Send(Start, param);
                return;
            }

            var worker = new BackgroundWorker(false);
            String str = !ForEmail ? "Preparing " + this.exportType.ToString().ToUpper() + " Print View" : "Preparing " + this.exportType.ToString().ToUpper() + " Email View";
            worker.SetWindowTitle(str);
            worker.Show();
            // The export runs on its own thread so the polling sleeps in DoWork do not block the
            // UI.
            SilverDispatcher.StartThread(DoWork, worker, param);
        }

        private void DoWork(IInteractiveBackgroundWorker worker, T param)
        {
            try
            {
                String folderId;

                ISilverFormComponent root = this.rootGetter(worker, this.selectedView, param);
                worker.ShowMessage("initialized.");
                worker.ShowMessage(String.Empty);

                worker.ShowMessage("generating " + this.exportType.ToString().ToLower() + "...");
                var context = new PrintExportContext(this.folderId, this.selectedView);

                ExportElement export = null;

                // A root that does not implement IPrintExport leaves export null, so no job is
                // started and folderId stays empty; cleanup, "done." and, in email mode, the
                // dialog still follow.
                if (root is IPrintExport)
                {
                    var exp = (IPrintExport)root;
                    export = exp.Export(context);
                }

                // The loop below exits only through its break once the job reports completion;
                // while the job is pending, folderId stays empty and the while test keeps polling.
                folderId = String.Empty;
                if (export != null)
                {
                    worker.ShowMessage("exporting...");

                    var client = new PrintExportServiceClient();
                    string pendingId;
                    // Each type has its own start call, and any type other than Html and PDF goes
                    // to the Excel job; only PDF passes settings, taken from the root when it
                    // implements IPDFExport, otherwise null.
                    if (this.exportType == PrintExporterType.Html)
                        pendingId = client.StartHtmlExportJob(SilverServices.Context, export);
                    else if (this.exportType == PrintExporterType.PDF)
                        pendingId = client.StartPDFExportJob(SilverServices.Context, export, root is IPDFExport ? ((IPDFExport)root).GetSettings() : null);
                    else
                        pendingId = client.StartExcelExportJob(SilverServices.Context, export);

                    // Waits one second before the first status check, then two seconds between
                    // checks, with no limit on the number of checks; e.g. a job finished after 4
                    // seconds is seen at the third check, at 5 seconds (1, 3, 5).
                    Thread.Sleep(1000);
                    do
                    {
                        if (client.IsJobCompleted(SilverServices.Context, pendingId))
                        {
                            folderId = client.GetJobResult(SilverServices.Context, pendingId);
                            break;
                        }
                        Thread.Sleep(2000);
                    } while (String.IsNullOrWhiteSpace(folderId));

                    worker.ShowMessage(String.Format("exported: {0}", folderId));
                    worker.ShowMessage(String.Empty);

                    // In print mode the link button is built on the UI thread; in email mode the
                    // result goes to the dialog instead.
                    if(!ForEmail) SilverDispatcher.Send(this.ShowLink, worker, folderId);

                    // Runs only when an export was produced; the casts hold because Start always
                    // passes the concrete BackgroundWorker it created.
                    SilverDispatcher.Send(() =>
                    {
                        ((BackgroundWorker)worker).IsRunning = false;
                        ((BackgroundWorker)worker).CanClose = true;
                    });

                }

                if (this.cleanUpAction != null)
                    this.cleanUpAction(worker, root);

                worker.ShowMessage("done.");
                // In email mode the progress window is replaced on the UI thread by the email
                // dialog, given the result folder id.
                if (ForEmail)
                {
                    SilverDispatcher.Send(() =>
                    {
                        ((BackgroundWorker) worker).Close();
                        new SendPrintExportAsEmailDialog(folderId, exportType).Show();
                    });
                }
            }
            catch (Exception ex)
            {
                // Failures anywhere above, including in the getter, the service calls or the
                // cleanup action, are reported on the UI thread.
                SilverDispatcher.Send(this.ShowError, worker, ex);
            }
        }

        /// <summary>
        /// Builds the result URL from the current page: the last path segment is dropped,
        /// "ZalvoVia" becomes "Decisions", and Report/{folderId}/report.{ext} is appended. For
        /// example, /ZalvoVia/Main.aspx with folder abc becomes
        /// /Decisions/Report/abc/report.pdf.
        /// </summary>
        private void ShowLink(IInteractiveBackgroundWorker worker, String folderId)
        {
            // Same UI-thread guard as Start, since this method builds controls.
            if (!SilverDispatcher.IsOnUIThread)
            {
                SilverDispatcher.Send(this.ShowLink, worker, folderId);
                return;
            }

            // Keeps the scheme, host and port of the hosting page's URI; only the path is replaced
            // below.
            var uriBuilder = new UriBuilder(HtmlPage.Document.DocumentUri);
            if (this.exportType == PrintExporterType.Html)
                uriBuilder.Path = Path.Combine(Path.GetDirectoryName(uriBuilder.Path).Replace("ZalvoVia", "Decisions"), "Report", folderId, "report.html");
            else if (this.exportType == PrintExporterType.PDF)
                uriBuilder.Path = Path.Combine(Path.GetDirectoryName(uriBuilder.Path).Replace("ZalvoVia", "Decisions"), "Report", folderId, "report.pdf");
            else
                uriBuilder.Path = Path.Combine(Path.GetDirectoryName(uriBuilder.Path).Replace("ZalvoVia", "Decisions"), "Report", folderId, "report.xlsx");

            var uri = uriBuilder.Uri;
            var panel = new StackPanel();
            panel.Orientation = Orientation.Vertical;
            panel.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            panel.Margin = new Thickness(0, 10, 0, 0);
            var button = new Button()
                             {
                                 Content = "Open Exported Page"
                             };
            button.SetStyleKey("ButtonAsLink");
            ToolTipService.SetToolTip(button, uri.ToString());
            // A click opens the result in the browser window named "reportLinkTarget" and then
            // closes the progress window.
            button.Click += (s, a) =>
                                {
                                    HtmlPage.Window.Navigate(uri, "reportLinkTarget");
                                    ((BackgroundWorker)worker).Close();
                                };
            button.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            panel.Children.Add(button);
            worker.ShowControl(panel, true);
        }
        private void ShowError(IBackgroundWorker worker, Exception ex)
        {
            // Only a concrete BackgroundWorker is closed here; other IBackgroundWorker
            // implementations stay open while the popup shows.
            if (worker is BackgroundWorker) ((BackgroundWorker)worker).Close();
            SilverErrorPopup.ShowException("Error Exporting " + this.exportType.ToString().ToUpper(), ex.Message, ex);
        }
        #endregion
    }
}
