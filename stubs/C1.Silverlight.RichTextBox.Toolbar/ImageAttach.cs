// Stand-in for ComponentOne's ImageAttach (toolbar assembly): how an inserted image is drawn, and the bytes and
// format kept with it.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace C1.Silverlight.RichTextBox
{
	public static class ImageAttach
	{
		public static readonly DependencyProperty StreamProperty = DependencyProperty.RegisterAttached("Stream", typeof(byte[]), typeof(ImageAttach));
		public static readonly DependencyProperty FormatProperty = DependencyProperty.RegisterAttached("Format", typeof(string), typeof(ImageAttach));

		/// <summary>Draws the container's content (an image source) as an image.</summary>
		public static DataTemplate ImageTemplate { get; } = CreateImageTemplate();

		static DataTemplate CreateImageTemplate()
		{
			var image = new FrameworkElementFactory(typeof(Image));
			image.SetBinding(Image.SourceProperty, new Binding());
			image.SetValue(Image.StretchProperty, System.Windows.Media.Stretch.None);
			return new DataTemplate { VisualTree = image };
		}

		public static void SetStream(DependencyObject image, byte[] bytes) => image.SetValue(StreamProperty, bytes);
		public static byte[] GetStream(DependencyObject image) => (byte[])image.GetValue(StreamProperty);

		public static void SetFormat(DependencyObject image, string mimeType) => image.SetValue(FormatProperty, mimeType);
		public static string GetFormat(DependencyObject image) => (string)image.GetValue(FormatProperty);
	}
}
