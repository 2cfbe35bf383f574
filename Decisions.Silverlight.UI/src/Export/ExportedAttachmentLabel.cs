/*
 * Shows a text label naming the export type, then adds the exported file's size in bytes once a
 * background thread has fetched it from the print-export service. The constructor sets the first
 * text and starts that thread. The new text is handed to SilverDispatcher.Send for the update, and
 * a failed call shows an error popup instead.
 */
using System;
using System.Windows.Controls;
using TorveNor;
using TorveNor.SL;
using TorveNor.Design.Page;
using TorveNor.Design.Page.Layouts;
using Decisions.Silverlight.UI.Controls;
using Decisions.Silverlight.UI.Themes;

namespace Decisions.Silverlight.UI.Export
{
    public sealed class ExportedAttachmentLabel : ContentControl
    {
        private PrintExporterType exportType;
        private TextBlock label;

        public ExportedAttachmentLabel(string folderId, PrintExporterType exportType)
        {
            this.label = new TextBlock();
            this.label.SetStyleKey("TextBlock");
            this.Content = this.label;
            // The assignment inside the format call stores the export type for the later size text
            // while formatting it.
            this.label.Text = String.Format("Exported {0}", this.exportType = exportType);
            SilverDispatcher.StartThread(this.LoadAttachmentInfo, folderId);
        }

        private void LoadAttachmentInfo(string folderId)
        {
            try
            {
                var client = new PrintExportServiceClient();
                var fileSize = client.GetExportedFileSize(SilverServices.Context, folderId);
                SilverDispatcher.Send(() => (this.label).Text = string.Format("Exported {0} ({1} bytes)", this.exportType, fileSize));
            }
            catch (Exception ex)
            {
                SilverErrorPopup.ShowException("Error geting exported file info.", ex.Message, ex);
            }
        }
    }
}
