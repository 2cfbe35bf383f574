using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Decisions.Silverlight.UI.Controls
{
    public delegate void NotificationEventHandler(object sender, NotificationEventArgs e);

    /// <summary>The notification a panel is about to close; a handler that sets Handled keeps it.</summary>
    public class NotificationEventArgs : EventArgs
    {
        public NotificationItem Item { get; set; }
        public bool Handled { get; set; }
    }

    /// <summary>A toast in a NotificationPanel: raises Close when its timeout (milliseconds) has passed.</summary>
    public class NotificationItem : ContentControl
    {
        public static readonly RoutedEvent CloseEvent =
            EventManager.RegisterRoutedEvent("Close", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(NotificationItem));

        DispatcherTimer timer;

        public event RoutedEventHandler Close
        {
            add { AddHandler(CloseEvent, value); }
            remove { RemoveHandler(CloseEvent, value); }
        }

        public int CloseTimeout { get; set; }

        public void start()
        {
            timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(CloseTimeout) };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                RaiseEvent(new RoutedEventArgs(CloseEvent, this));
            };
            timer.Start();
        }
    }
}
