/*
 * A toolbar button that opens an image dialog on click and inserts the chosen picture, either from
 * a URL or from file bytes, at the editor's selection. The picture goes in as an inline container
 * rendered with the shared image template. Two bool dependency properties, both defaulting to
 * true, are bound into the dialog to control which sources it offers. Each insertion runs inside a
 * document history group, and a failed image load removes the inserted element and shows a
 * warning. Do is left empty because all the work happens in the dialog callbacks.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using C1.Silverlight.RichTextBox.Documents;
using System.Windows.Controls.Primitives;
using System.IO;
using System.Collections.Generic;
using System;

namespace C1.Silverlight.RichTextBox
{
	/// <summary>
	/// Represents tool button to insert an image.
	/// It can be useful in enterprise scenarios to create data entry forms without coding.It can be used like ToolbarButton.
	/// </summary>
	public class C1InsertImageTool : C1ButtonTool
	{
		#region Instance methods

		/// <summary>
		/// Represents InsertImageTool.
		/// </summary>
		public C1InsertImageTool()
		{
			DefaultStyleKey = typeof(C1InsertImageTool);
			System.Windows.Controls.ToolTipService.SetToolTip(this, C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar.Insert_InsertImage);
		}
		#endregion

		#region Instance properties

		/// <summary>
		/// Gets or sets whether it is possible to insert image by URL.
		/// </summary>
		public bool CanUserInsertUrl
		{
			get { return (bool)GetValue(CanUserInsertUrlProperty); }
			set { SetValue(CanUserInsertUrlProperty, value); }
		}

		/// <summary>
		/// Gets or sets whether it is possible to insert image by file.
		/// </summary>
		public bool CanUserInsertFile
		{
			get { return (bool)GetValue(CanUserInsertFileProperty); }
			set { SetValue(CanUserInsertFileProperty, value); }
		}

		#endregion

		#region Instance fields

		/// <summary>
		/// Maps file extensions, with their leading dot as Path.GetExtension returns them, to MIME
		/// types. For example, "photo.jpg" gives ".jpg" and then "image/jpeg". The default comparer
		/// is case-sensitive, so ".PNG" matches nothing and no format is recorded.
		/// </summary>
		static readonly Dictionary<string, string> ExtensionMimetype = new Dictionary<string, string>
		{
			{".bmp", "image/bmp"},
			{".cod", "image/cis-cod"},
			{".gif", "image/gif"},
			{".ief", "image/ief"},
			{".jpe", "image/jpeg"},
			{".jpeg", "image/jpeg"},
			{".jpg", "image/jpeg"},
			{".jfif", "image/pipeg"},
			{".png", "image/png"},
			{".svg", "image/svg+xml"},
			{".tif", "image/tiff"},
			{".tiff", "image/tiff"},
			{".ras", "image/x-cmu-raster"},
			{".cmx", "image/x-cmx"},
			{".ico", "image/x-icon"},
			{".pnm", "image/x-portable-anymap"},
			{".pbm", "image/x-portable-bitmap"},
			{".pgm", "image/x-portable-graymap"},
			{".ppm", "image/x-portable-pixmap"},
			{".rgb", "image/x-rgb"},
			{".xbm", "image/x-xbitmap"},
			{".xpm", "image/x-xpixmap"},
			{".xwd", "image/x-xwindowdump"},
		};

		/// <summary>
		/// Identifies the <see cref="CanUserInsertUrl"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty CanUserInsertUrlProperty = DependencyProperty.Register("CanUserInsertUrl", typeof(bool),
			typeof(C1InsertImageTool), new PropertyMetadata(true));

		/// <summary>
		/// Identifies the <see cref="CanUserInsertFile"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty CanUserInsertFileProperty = DependencyProperty.Register("CanUserInsertFile", typeof(bool),
			typeof(C1InsertImageTool), new PropertyMetadata(true));

		#endregion

		protected override void OnClick()
		{
			// Without an attached editor there is no selection or history to insert into, so the
			// click does nothing.
			if (RichTextBox == null) return;
			var dialog = new C1ImageDialog();
			// These bindings keep the dialog's source options following this tool's
			// CanUserInsertUrl and CanUserInsertFile values.
			dialog.SetBinding(C1ImageDialog.CanUserInsertUrlProperty, C1.Silverlight.Extensions.From<C1InsertImageTool>(new Binding(), this, x => x.CanUserInsertUrl));
			dialog.SetBinding(C1ImageDialog.CanUserInsertFileProperty, C1.Silverlight.Extensions.From<C1InsertImageTool>(new Binding(), this, x => x.CanUserInsertFile));
			var window = CreateWindow(dialog, C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar
				.Insert_InsertImage);

			dialog.UrlSelected += (sender, args) =>
			{
				window.Close();
				if (!string.IsNullOrEmpty(dialog.Url))
				{
					Uri uri;
					try
					{
						uri = new Uri(dialog.Url, UriKind.Absolute);
					}
					catch (UriFormatException)
					{
						try
						{
							uri = new Uri("http://" + dialog.Url, UriKind.Absolute);
						}
						catch (UriFormatException)
						{
							C1MessageBox.Show(string.Format(C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar
								.Insert_InsertImage_InvalidURL, dialog.Url), C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar
								.Insert_InsertImage, C1MessageBoxIcon.Warning);
							return;
						}
					}
					// Grouping the delete and the insert makes them a single undo step.
					using (new DocumentHistoryGroup(RichTextBox.DocumentHistory))
					{
						RichTextBox.Selection.Delete();
						var bi = new BitmapImage(uri);
						C1InlineUIContainer newElement = new C1InlineUIContainer { Content = bi, ContentTemplate = ImageAttach.ImageTemplate };
						RichTextBox.Selection.Start.InsertInline(newElement);
						// The element is already in the document when a URL load fails, so this
						// handler removes it again and reports the URL.
						EventHandler<ExceptionRoutedEventArgs> onImageFailed = (imageSender, failedArgs) =>
																 {
																	 newElement.Remove();
																	 C1MessageBox.Show(string.Format(C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar.Insert_InsertImage_NotLoaded, dialog.Url), C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar.Insert_InsertImage, C1MessageBoxIcon.Warning);
																 };
						bi.ImageFailed += onImageFailed;
					}
				}
				RichTextBox.Focus();
			};

			dialog.FileSelected += (sender, args) =>
			{
				window.Close();
				// A null Stream means no file bytes came back; only editor focus is restored.
				if (dialog.Stream != null)
				{
					var bi = new BitmapImage();
					C1InlineUIContainer newElement = new C1InlineUIContainer { Content = bi, ContentTemplate = ImageAttach.ImageTemplate };
					EventHandler<ExceptionRoutedEventArgs> onImageFailed = (imageSender, failedArgs) =>
															 {
																 newElement.Remove();
																 C1MessageBox.Show(string.Format(C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar.Insert_InsertImage_NotLoaded, dialog.Filename), C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar.Insert_InsertImage, C1MessageBoxIcon.Warning);
															 };
					// The failure handler is attached before SetSource so that it is in place when
					// the bytes are assigned. It reports the file name rather than a URL.
					bi.ImageFailed += onImageFailed;
					bi.SetSource(new MemoryStream(dialog.Stream));
					// The raw bytes and, when the extension is known, the MIME type are attached
					// to the bitmap through ImageAttach.
					ImageAttach.SetStream(bi, dialog.Stream);
					string mimetype;
					if (ExtensionMimetype.TryGetValue(Path.GetExtension(dialog.Filename), out mimetype))
					{
						ImageAttach.SetFormat(bi, mimetype);
					}
					// Unlike the URL path, the element is inserted only after its source has been
					// set.
					using (new DocumentHistoryGroup(RichTextBox.DocumentHistory))
					{
						RichTextBox.Selection.Delete();
						RichTextBox.Selection.Start.InsertInline(newElement);
					}
				}
				RichTextBox.Focus();
			};

			// The dialog callbacks close this window themselves before they edit the document.
			window.ShowModal();
		}

		/// <summary>
		/// The image is inserted from the dialog opened on click.
		/// </summary>
		protected override void Do(C1TextRange range)
		{
		}
	}
}
