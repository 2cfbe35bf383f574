using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Decisions.Silverlight.UI.Controls.Layers;
using Decisions.Silverlight.UI.Workers;
using TorveNor.SL;

namespace Decisions.Silverlight.UI.Controls.Workers
{
    /// <summary>
    /// A progress window for work done on another thread: it lists the worker's messages, shows a busy bar while
    /// IsRunning, and can show a control the user acts on. It closes only once CanClose is set (or by code).
    /// </summary>
    public class BackgroundWorker : ContentControl, IInteractiveBackgroundWorker, ISilverWindowContent
    {
        readonly SilverWindow window;
        readonly ProgressBar busy = new ProgressBar { IsIndeterminate = true, Height = 12, Margin = new Thickness(0, 0, 0, 6) };
        readonly ListBox messages = new ListBox { MinHeight = 120, MaxHeight = 300 };
        readonly ContentControl control = new ContentControl();
        string title;
        bool canClose;

        public BackgroundWorker(bool canClose)
        {
            this.canClose = canClose;
            var panel = new StackPanel { Margin = new Thickness(10), MinWidth = 360 };
            panel.Children.Add(busy);
            panel.Children.Add(messages);
            panel.Children.Add(control);
            Content = panel;
            window = new SilverWindow(this);
        }

        public bool IsRunning
        {
            get { return busy.Visibility == Visibility.Visible; }
            set { busy.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public bool CanClose
        {
            get { return canClose; }
            set { canClose = value; }
        }

        public void SetWindowTitle(string windowTitle)
        {
            title = windowTitle;
        }

        public void Show()
        {
            window.Show();
        }

        public void Close()
        {
            window.Close();
        }

        public void ShowMessage(string message, params object[] args)
        {
            Add(args != null && args.Length > 0 ? string.Format(message, args) : message, null);
        }

        public void ShowError(string message, params object[] args)
        {
            Add(args != null && args.Length > 0 ? string.Format(message, args) : message, Brushes.Red);
        }

        public void ShowControl(UIElement element, bool interactive)
        {
            ShowControl(element, interactive, false);
        }

        public void ShowControl(UIElement element, bool interactive, bool hideTitleAndDetails)
        {
            SilverDispatcher.Send(() =>
            {
                control.Content = element;
                control.IsEnabled = interactive;
                messages.Visibility = hideTitleAndDetails ? Visibility.Collapsed : Visibility.Visible;
            });
        }

        public void HideInteractiveControl()
        {
            SilverDispatcher.Send(() =>
            {
                control.Content = null;
                messages.Visibility = Visibility.Visible;
            });
        }

        void Add(string text, Brush foreground)
        {
            SilverDispatcher.Send(() =>
            {
                var item = new TextBlock { Text = text };
                if (foreground != null) item.Foreground = foreground;
                messages.Items.Add(item);
                messages.ScrollIntoView(item);
            });
        }

        string ISilverWindowContent.WindowTitle => title;
        bool? ISilverWindowContent.CanMaximize => false;
        bool? ISilverWindowContent.CanResize => false;
        bool? ISilverWindowContent.CanMove => true;
        bool? ISilverWindowContent.CanClose => canClose;
        bool? ISilverWindowContent.AutoFocusContent => false;
        Size? ISilverWindowContent.DefaultWindowSize => null;
    }
}
