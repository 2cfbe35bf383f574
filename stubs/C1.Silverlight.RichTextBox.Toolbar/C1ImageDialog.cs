// Stand-in for ComponentOne's C1ImageDialog (toolbar assembly): picks an image by address or from a file.
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace C1.Silverlight.RichTextBox
{
	public class C1ImageDialog : ContentControl
	{
		public static readonly DependencyProperty CanUserInsertUrlProperty =
			DependencyProperty.Register("CanUserInsertUrl", typeof(bool), typeof(C1ImageDialog), new PropertyMetadata(true, (d, e) => ((C1ImageDialog)d).urlPanel.IsEnabled = (bool)e.NewValue));

		public static readonly DependencyProperty CanUserInsertFileProperty =
			DependencyProperty.Register("CanUserInsertFile", typeof(bool), typeof(C1ImageDialog), new PropertyMetadata(true, (d, e) => ((C1ImageDialog)d).browse.IsEnabled = (bool)e.NewValue));

		readonly TextBox url = new TextBox { MinWidth = 240, Margin = new Thickness(2) };
		readonly StackPanel urlPanel = new StackPanel();
		readonly Button browse = new Button { Content = "From file...", MinWidth = 75, Margin = new Thickness(2), HorizontalAlignment = HorizontalAlignment.Left };

		public C1ImageDialog()
		{
			var insert = new Button { Content = "Insert", MinWidth = 75, Margin = new Thickness(2), HorizontalAlignment = HorizontalAlignment.Right };
			insert.Click += (s, e) => { if (UrlSelected != null) UrlSelected(this, EventArgs.Empty); };
			browse.Click += OnBrowse;
			urlPanel.Children.Add(new TextBlock { Text = "Address:" });
			urlPanel.Children.Add(url);
			urlPanel.Children.Add(insert);
			var panel = new StackPanel { Margin = new Thickness(8) };
			panel.Children.Add(urlPanel);
			panel.Children.Add(browse);
			Content = panel;
		}

		public event EventHandler UrlSelected;
		public event EventHandler FileSelected;

		public string Url => url.Text;

		/// <summary>The chosen file's bytes and name.</summary>
		public byte[] Stream { get; private set; }
		public string Filename { get; private set; }

		void OnBrowse(object sender, RoutedEventArgs e)
		{
			var open = new OpenFileDialog { Filter = "Images|*.png;*.jpg;*.jpeg;*.gif;*.bmp;*.tif;*.tiff;*.ico|All files|*.*" };
			if (open.ShowDialog() != true) return;
			Stream = File.ReadAllBytes(open.FileName);
			Filename = Path.GetFileName(open.FileName);
			if (FileSelected != null) FileSelected(this, EventArgs.Empty);
		}
	}
}
