/*
 * Stacks notification items in the layout root and removes each one when it raises Close, unless a
 * NotificationItemClose subscriber marks the event handled. An item added with a zero CloseTimeout
 * takes the panel's current NotificationCloseTimeout, so that value must be set before
 * AddNotification is called.
 */
using System.Windows;
using System.Windows.Controls;

namespace Decisions.Silverlight.UI.Controls
{
    public partial class NotificationPanel : ContentControl
    {
        public event NotificationEventHandler NotificationItemClose;
        public int NotificationCloseTimeout { get; set; }

        public NotificationPanel()
        {
            this.NotificationCloseTimeout = 5000;
            this.InitializeComponent();
        }
        
        public void AddNotification(NotificationItem Item)
        {
            Item.Margin = new Thickness(0.0, 4.0, 0.0, 0.0);
            Item.Close += new RoutedEventHandler(this.Item_Close);
            // Zero counts as unset: with the default 5000, such an item gets 5000.
            if (Item.CloseTimeout == 0)
                Item.CloseTimeout = this.NotificationCloseTimeout;
            Item.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            this.LayoutRoot.Children.Add(Item);
            Item.start();
        }

        private void Item_Close(object sender, RoutedEventArgs e)
        {
            NotificationEventArgs notificationEventArgs = new NotificationEventArgs();
            notificationEventArgs.Item = (NotificationItem) sender;
            if (this.NotificationItemClose != null)
                this.NotificationItemClose(this, notificationEventArgs);
            // If a subscriber sets Handled, the item stays in the panel and removing it is left to
            // that subscriber.
            if (notificationEventArgs.Handled)
                return;
            this.LayoutRoot.Children.Remove((UIElement) sender);
        }
    }
}
