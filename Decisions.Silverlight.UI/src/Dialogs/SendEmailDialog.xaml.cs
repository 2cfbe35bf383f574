/*
 * Collects a recipient, subject and rich-text message, validates them, then sends the mail on a
 * separate thread and closes the window on success. The send button handler builds a SimpleEmail,
 * shows an error dialog for bad input, disables the window and hands the mail to SendMailAsync
 * through SilverDispatcher.StartThread. SendMailAsync calls the overridable SendEmail and routes
 * Close, or the re-enable after a failure, back through SilverDispatcher.Send. Derived classes
 * supply the actual sending by overriding SendEmail.
 */
using System.Windows;
using System.Windows.Controls;
using TorveNor.ServiceLayer;
using TorveNor.SL;
using TorveNor.ServiceLayer.Actions.Common;
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using TorveNor;
using Decisions.Silverlight.UI.Controls;

namespace Decisions.Silverlight.UI.Dialogs
{
    public partial class SendEmailDialog : SilverChildWindow
    {
        public SendEmailDialog() 
        {
            this.InitializeComponent();

            //The size on this window is always 480x320
            this.DefaultWindowSize = new Size(480, 320); 

            // Hooking runs after InitializeComponent, so btnSend and btnCancel already exist when
            // handlers are attached.
            this.HookEvents();
        }


        /// <summary>
        /// Used to hook events.  Allow this function to be overridden and add handlers to dynamically added controls.
        /// </summary>
        protected virtual void HookEvents()
        {                 
            this.btnSend.Click += OnSendButtonClick;            
            this.btnCancel.Click += OnCancelButtonClick;
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        protected virtual void OnSendButtonClick(object sender, RoutedEventArgs e)
        {
            // The HTML body and the plain-text body both come from the same message editor.
            SimpleEmail mail = new SimpleEmail()
            {
                To = this.txtTo.Text,
                Subject = this.txtSubject.Text,
                HtmlBody = this.txtMessage.GetPortableText(),
                TextBody = this.txtMessage.PlainText,              
            };

            List<string> errors = new List<string>();

            if (String.IsNullOrWhiteSpace(mail.To))
                errors.Add("'To' not specified.");
            else
            {
                Regex emailCheck = new Regex(@"^[\w-\.]+@([\w-]+\.)+[\w-]{2,4}$");

                if (!emailCheck.IsMatch(mail.To))
                    errors.Add("'To' is not in the correct email format");
            }

            if (String.IsNullOrWhiteSpace(mail.Subject))
                errors.Add("'Subject' not specified.");

            // All errors are shown together, one per line, and the window stays enabled so the
            // user can correct the input.
            if (errors.Count > 0)
            {
                MessageDialog.Error("Validation Errors", string.Join(Environment.NewLine, errors.ToArray()));
                return;
            }

            // Disabling the window blocks a second send while the worker runs; only the catch in
            // SendMailAsync enables it again.
            this.IsEnabled = false;
            this.btnSend.Content = "Sending...";

            SilverDispatcher.StartThread(this.SendMailAsync, mail);
        }

        private void SendMailAsync(SimpleEmail mail)
        {
            try
            {
                this.SendEmail(mail);

                //Close the window from the dispatcher thread 
                SilverDispatcher.Send(this.Close);
            }
            catch (Exception ex)
            {
                // The error popup is raised from the worker path itself; only the control updates
                // below are routed through the dispatcher.
                SilverErrorPopup.ShowException("Error sending email", ex.Message, ex);
                
                //Reenable:
                SilverDispatcher.Send(() =>
                {
                    this.IsEnabled = true;
                    this.btnSend.Content = "Send";
                });
            }
        }

        protected virtual void SendEmail(SimpleEmail mail)
        {
        }            
    }
}
