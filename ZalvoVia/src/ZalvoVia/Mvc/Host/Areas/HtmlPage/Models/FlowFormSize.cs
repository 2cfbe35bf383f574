/*
 * Records sizing for a flow's current form. SetSize copies the sub-dialog and own-window size
 * types, widths, heights, set-only-if-not-specified flags, resize lock and sub-dialog position
 * from a form instruction into a new FormSize. It then stores that FormSize as CurrentForm and
 * marks the current form initialized.
 */
using TorveNor.Design.Flow.Service.Execution;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    public class FlowFormSize
    {
        public FormSize CurrentForm;
        public string FlowTrackingId { get; set; }
        public bool IsCurrentFormInitialize { get; set; }
        public bool IsPreviousFormInitialize { get; set; }

        /// <summary>
        /// Builds a fresh FormSize on every call, so an earlier CurrentForm is replaced rather than
        /// updated. IsPreviousFormInitialize and FlowTrackingId are left untouched.
        /// </summary>
        public void SetSize(BaseFormInSessionInstruction baseFormInSessionInstruction)
        {
            FormSize formSize = new FormSize();
            formSize.SizeTypeInSubDialog = baseFormInSessionInstruction.SizeTypeInSubDialog;
            formSize.SizeTypeInOwnWindow = baseFormInSessionInstruction.SizeTypeInOwnWindow;
            formSize.OwnWindowSetSizeOnlyIfNotSpecified = baseFormInSessionInstruction.OwnWindowSetSizeOnlyIfNotSpecified;
            formSize.OwnWindowWidth = baseFormInSessionInstruction.OwnWindowWidth;
            formSize.OwnWindowHeight = baseFormInSessionInstruction.OwnWindowHeight;
            formSize.SubDialogSetSizeOnlyIfNotSpecified = baseFormInSessionInstruction.SubDialogSetSizeOnlyIfNotSpecified;
            formSize.SubDialogWidth = baseFormInSessionInstruction.SubDialogWidth;
            formSize.SubDialogHeight = baseFormInSessionInstruction.SubDialogHeight;
            formSize.DoNotAllowResize = baseFormInSessionInstruction.DoNotAllowResize;
            formSize.SubDialogPositionType = baseFormInSessionInstruction.SubDialogPositionType;
            CurrentForm = formSize;
            IsCurrentFormInitialize = true;
        }
    }

    /// <summary>
    /// A plain settings record with no checks. Widths, heights and flags hold whatever the
    /// instruction supplied.
    /// </summary>
    public class FormSize
    {
        public SizeType SizeTypeInSubDialog { get; set; }
        public SizeType SizeTypeInOwnWindow { get; set; }
        public bool OwnWindowSetSizeOnlyIfNotSpecified { get; set; }
        public int OwnWindowWidth { get; set; }
        public int OwnWindowHeight { get; set; }

        public bool SubDialogSetSizeOnlyIfNotSpecified { get; set; }
        public int SubDialogWidth { get; set; }
        public int SubDialogHeight { get; set; }

        public bool DoNotAllowResize { get; set; }
        public FormPositionType SubDialogPositionType { get; set; }
    }
}
