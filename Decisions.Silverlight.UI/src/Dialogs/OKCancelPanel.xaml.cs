using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using TorveNor.Utilities;

namespace Decisions.Silverlight.UI.Dialogs
{
    public partial class OKCancelPanel : UserControl 
    {
        /// <summary>
        /// Whichever window is assigned has its Content pointed at this panel. Go through the
        /// Window property so the old window is detached.
        /// </summary>
        private OKCancelDialog window;

        /// <summary>
        /// Should be created and set in the derived class.  This allows for some of the window options 
        /// to be set from the DialogFormatter or wherever it is inserted in the designer (but without
        /// affecting any of the inherited attributes of the window).
        /// </summary>
        protected internal OKCancelDialog Window {
            get {
                return this.window; 
            }
            set
            {
                //If an old window already exists remove the reference it has to this panel.
                if (!(this.window == value))
                {
                    // Detach the previous window so it no longer hosts this panel.
                    if (this.window != null)
                    {
                        this.window.Content = null;
                    }
                    this.window = value;

                    if (this.window != null)
                    {
                        this.window.Content = this;
                    }
                }
            }
        }

        public virtual object DialogContent
        {
            get
            {
                return this.dialogContent.Content;
            }
            set
            {
                this.dialogContent.Content = value;
            }
        }

        private MessageDialog currentDialog = null;
        
        internal MessageDialog CurrentDialog
        {
            get
            {
                return this.currentDialog;
            }
            set
            {
                // Clear the handler on the dialog being replaced, so its later close cannot reset
                // the new one.
                if (this.currentDialog != null) this.currentDialog.ClosedEvent = null;  //Removes any event handlers

                this.currentDialog = value;

                if (this.currentDialog != null)
                {
                    // When the dialog closes, it clears CurrentDialog and returns focus to the
                    // panel.
                    this.currentDialog.ClosedEvent = this.OnMessageDialogClosed;

                    //Set the focus on the popup once it opens.
                    this.currentDialog.Loaded += (s, e) => this.currentDialog.Focus();
                }
            }
        }

        private void OnMessageDialogClosed(object sender, MessageDialogEventArgs e)
        {   
            // Once this is cleared, OK and Cancel act on the panel again.
            this.currentDialog.ClosedEvent = null;
            this.currentDialog = null;

            this.Focus();
        }

        public OKCancelPanel()
        {
            InitializeComponent();

            this.CancelButton.Click += this.CancelButton_Click;
            this.OKButton.Click += this.OKButton_Click;
        }

        /// <summary>
        /// Handles the accept button clicked event.  Logic for accepting.
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            this.AcceptDialog();
        }

        /// <summary>
        /// Handles the cancel button clicked event. Logic for cancelling.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.CancelDialog();
        }

        /// <summary>
        /// Attempts to close and accept changes
        /// </summary>
        internal void AcceptDialog()
        {
            // While a warning is open, OK is ignored.
            if (this.CurrentDialog != null) return; //Currently showing an important dialog where the current action should not occur (can't be overridden).

            IValidableEditor validable = this.DialogContent as IValidableEditor;
            string[] failureMessages = new string[] { };
            if (validable != null)
                failureMessages = validable.Validate(true); //Checks if this object is valid, if not it gets error strings to display to user

            // Validation already ran. If the window does not accept, nothing else happens and the
            // panel stays open.
            if (this.Window.IsAccepted())
            {
                if (failureMessages.IsEmpty() == false)
                {
                    // All messages are shown in one warning, one per line. DialogResult is not
                    // set, so the window stays open.
                    this.CurrentDialog = MessageDialog.Warn(String.Join("\n", failureMessages));
                }
                else
                {
                    this.Window.DialogResult = true;
                }
            }
        }

        /// <summary>
        /// Attempts to close without accepting changes
        /// </summary>
        internal void CancelDialog()
        {
            //When there's a current dialog the action is on the dialog.
            if (this.CurrentDialog != null)
            {
                // With a warning open, Cancel closes only that warning, not the panel.
                if (this.CurrentDialog.Window != null) this.CurrentDialog.Window.Close();
            }
            else
            {
                string[] failureMessages = new string[] { };
                IValidableEditor validable = this.DialogContent as IValidableEditor;
                if (validable != null)
                    failureMessages = validable.Validate(false); //Checks if this object is valid, if not it gets error strings to display to user

                // Cancelling can also be blocked when the editor returns messages.
                if (failureMessages.IsEmpty() == false)
                {
                    this.CurrentDialog = MessageDialog.Warn(String.Join("\n", failureMessages));
                }
                else
                {
                    this.Window.DialogResult = false;
                }                
            }            
        }
    }
}
