/*
 * Each Show builds a new Window around the content, wrapped in a SilverWindowContent. Options are
 * taken from this object unless the content implements ISilverWindowContent and supplies its own
 * value, which then wins. closingByCode separates closes started by Close or DialogResult from
 * closes started by the user; CanClose and the Closing handlers can stop only the latter. The
 * window field is null whenever no window is open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Decisions.Silverlight.UI.Controls.Layers
{
    /// <summary>
    /// Shows an element in a window of its own (a WPF Window here). Setting DialogResult closes it; Closing handlers may
    /// stop a close the user asked for.
    /// </summary>
    public class SilverWindow : ISilverWindow
    {
        readonly FrameworkElement content;
        Window window;
        bool? dialogResult;
        /// <summary>
        /// Set by Close right before window.Close and cleared in the Closing handler, so it covers
        /// exactly one close.
        /// </summary>
        bool closingByCode;

        public SilverWindow(FrameworkElement content)
        {
            this.content = content;
            CanClose = CanMove = true;
        }

        public string Title { get; set; }
        public bool CanResize { get; set; }
        public bool CanMaximize { get; set; }
        public bool CanMove { get; set; }
        public bool CanClose { get; set; }

        public event EventHandler BeforeShow;
        public event EventHandler AfterShow;
        public event EventHandler<SilverWindowClosingEventArgs> Closing;
        public event EventHandler AfterClose;
        public event EventHandler Closed;

        public bool? DialogResult
        {
            get { return dialogResult; }
            set
            {
                // The result is stored even when no window is open, in which case Close does
                // nothing.
                dialogResult = value;
                Close();
            }
        }

        public void Show()
        {
            if (BeforeShow != null) BeforeShow(this, EventArgs.Empty);
            var options = content as ISilverWindowContent;
            var frame = new SilverWindowContent { Content = content };
            window = new Window
            {
                Content = frame,
                Title = Title ?? (options != null ? options.WindowTitle : null),
                ResizeMode = (options != null && options.CanResize.HasValue ? options.CanResize.Value : CanResize)
                    ? ((options != null && options.CanMaximize.HasValue ? options.CanMaximize.Value : CanMaximize) ? ResizeMode.CanResize : ResizeMode.CanResizeWithGrip)
                    : ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current != null && Application.Current.MainWindow != null && Application.Current.MainWindow.IsVisible ? Application.Current.MainWindow : null
            };
            // A default size from the content turns off sizing to content and fixes width and
            // height.
            Size? size = options != null ? options.DefaultWindowSize : null;
            if (size.HasValue)
            {
                window.SizeToContent = SizeToContent.Manual;
                window.Width = size.Value.Width;
                window.Height = size.Value.Height;
            }
            window.Closing += (s, e) =>
            {
                var args = new SilverWindowClosingEventArgs(!closingByCode);
                // A user close is marked canceled at once when closing is not allowed; Closing
                // handlers run afterwards and can still change that.
                if (!closingByCode && !(options != null && options.CanClose.HasValue ? options.CanClose.Value : CanClose))
                    args.Canceled = true;
                if (Closing != null) Closing(this, args);
                // The close is stopped only when the arguments allow cancelling and someone
                // canceled.
                e.Cancel = args.CanCancel && args.Canceled;
                // Reset so that the next close counts as the user's unless Close sets the flag
                // again.
                closingByCode = false;
            };
            window.Closed += (s, e) =>
            {
                // Cleared before the events so Close inside a handler is a no-op and Show may be
                // called again.
                window = null;
                if (AfterClose != null) AfterClose(this, EventArgs.Empty);
                if (Closed != null) Closed(this, EventArgs.Empty);
            };
            window.Show();
            // Focus moves into the content unless the content sets AutoFocusContent to false; null
            // counts as yes.
            if (options == null || options.AutoFocusContent != false)
                content.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            if (AfterShow != null) AfterShow(this, EventArgs.Empty);
        }

        public void Close()
        {
            if (window == null) return;
            closingByCode = true;
            window.Close();
        }

        void ISilverWindow.Close(bool? result)
        {
            // Goes through DialogResult, so the result is stored and the window closed by code.
            DialogResult = result;
        }
    }
}
