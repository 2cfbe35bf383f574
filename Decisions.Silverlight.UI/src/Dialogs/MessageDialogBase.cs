/*
 * Builds the dialog's visuals in the constructor: a bold title, the wrapped message and a
 * right-aligned row of buttons, all inside a white bordered box that becomes the content of the
 * dialog's own SilverLayer. Show displays that layer. Clicking a button calls Close with that
 * button, which records Result, closes the layer and then raises ClosedEvent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Decisions.Silverlight.UI.Controls.Layers;

namespace Decisions.Silverlight.UI.Dialogs
{
    /// <summary>
    /// A message with a row of buttons, shown centered on a dimmed layer over the application; a button closes it and
    /// ClosedEvent gets that button.
    /// </summary>
    public class MessageDialogBase : ContentControl
    {
        /// <summary>
        /// Each dialog owns its layer and the constructor puts the dialog into it, so Show and
        /// Close only open and close the layer.
        /// </summary>
        readonly SilverLayer layer = new SilverLayer();

        public MessageDialogBase(string title, string message, MessageDialogButton buttons, MessageDialogIcon icon)
        {
            Title = title;
            Message = message;
            Icon = icon;
            var panel = new StackPanel { Margin = new Thickness(12) };
            panel.Children.Add(new TextBlock { Text = title, FontWeight = FontWeights.Bold });
            panel.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 8, 0, 8), MaxWidth = 480 });
            var row = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            // A button is made for each enum value whose bits are all set in buttons, in the order
            // Enum.GetValues returns them; for example OK|Cancel gives two buttons. A member equal
            // to zero would match any buttons value.
            foreach (MessageDialogButton button in Enum.GetValues(typeof(MessageDialogButton)))
                if ((buttons & button) == button)
                {
                    var b = new Button { Content = button.ToString(), MinWidth = 70, Margin = new Thickness(4, 0, 0, 0) };
                    // The closure captures the foreach variable, which C# scopes per iteration, so
                    // each button closes the dialog with its own value.
                    b.Click += (s, e) => Close(button);
                    row.Children.Add(b);
                }
            panel.Children.Add(row);
            Content = new Border { Child = panel, Background = System.Windows.Media.Brushes.White, BorderBrush = System.Windows.Media.Brushes.Gray, BorderThickness = new Thickness(1) };
            HorizontalAlignment = HorizontalAlignment.Center;
            VerticalAlignment = VerticalAlignment.Center;
            layer.Content = this;
        }

        public string Title { get; private set; }
        public string Message { get; private set; }
        public MessageDialogIcon Icon { get; private set; }
        public MessageDialogButton Result { get; private set; }

        public MessageDialogClosedEvent ClosedEvent { get; set; }

        /// <summary>The layer the dialog is shown on.</summary>
        public SilverLayer Window => layer;

        public void Show()
        {
            layer.Show();
        }

        public void Close(MessageDialogButton result)
        {
            // Result is set before ClosedEvent runs, so handlers that read Result see the clicked
            // button.
            Result = result;
            layer.Close();
            if (ClosedEvent != null)
                ClosedEvent(this, new MessageDialogEventArgs(result));
        }
    }
}
