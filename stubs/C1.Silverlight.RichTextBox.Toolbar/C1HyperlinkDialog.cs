// Stand-in for ComponentOne's C1HyperlinkDialog (toolbar assembly): asks for a link's text and address.
using System;
using System.Windows;
using System.Windows.Controls;

namespace C1.Silverlight.RichTextBox
{
	public class C1HyperlinkDialog : ContentControl
	{
		readonly TextBox text = new TextBox { MinWidth = 240, Margin = new Thickness(2) };
		readonly TextBox url = new TextBox { MinWidth = 240, Margin = new Thickness(2) };

		public C1HyperlinkDialog()
		{
			var ok = new Button { Content = "OK", MinWidth = 75, Margin = new Thickness(2), HorizontalAlignment = HorizontalAlignment.Right, IsDefault = true };
			ok.Click += (s, e) => { if (Completed != null) Completed(this, EventArgs.Empty); };
			var panel = new StackPanel { Margin = new Thickness(8) };
			panel.Children.Add(new TextBlock { Text = "Text:" });
			panel.Children.Add(text);
			panel.Children.Add(new TextBlock { Text = "Address:" });
			panel.Children.Add(url);
			panel.Children.Add(ok);
			Content = panel;
		}

		public event EventHandler Completed;

		public string Text
		{
			get { return text.Text; }
			set { text.Text = value; }
		}

		public string Url
		{
			get { return url.Text; }
			set { url.Text = value; }
		}
	}
}
