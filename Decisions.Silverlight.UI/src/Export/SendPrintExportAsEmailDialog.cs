/*
 * Adapts the generic email dialog to send a file that was already exported: the file appears as a
 * fixed attachment label, and sending goes through the print-export service instead of the base
 * dialog's own send.
 */
using Decisions.Silverlight.UI.Dialogs;
using TorveNor.SL;
using TorveNor.Design.Page;
using TorveNor.Design.Page.Layouts;
using TorveNor.ServiceLayer.Actions.Common;

namespace Decisions.Silverlight.UI.Export
{
    public class SendPrintExportAsEmailDialog : SendEmailDialog
    {
        private string exportFolderId;

        public SendPrintExportAsEmailDialog(string exportFolderId, PrintExporterType exportType)
        {
            this.exportFolderId = exportFolderId;
            this.panelForcedAttachments.Children.Add(new ExportedAttachmentLabel(this.exportFolderId, exportType));
        }

        /// <summary>
        /// The service call gets the export folder id together with the mail composed in the
        /// dialog.
        /// </summary>
        protected override void SendEmail(SimpleEmail mail)
        {
            var client = new PrintExportServiceClient();
            client.SendExportedFileInEmail(SilverServices.Context, exportFolderId, mail);
        }
    }
}
