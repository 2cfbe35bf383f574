// Stand-in for ComponentOne's C1.Silverlight.C1MessageBox: shows a message with an icon through WPF's MessageBox.
using System.Windows;

namespace C1.Silverlight
{
	public enum C1MessageBoxIcon
	{
		None,
		Information,
		Question,
		Warning,
		Error
	}

	public static class C1MessageBox
	{
		public static void Show(string message, string caption, C1MessageBoxIcon icon)
		{
			var image = icon == C1MessageBoxIcon.Warning ? MessageBoxImage.Warning
				: icon == C1MessageBoxIcon.Error ? MessageBoxImage.Error
				: icon == C1MessageBoxIcon.Question ? MessageBoxImage.Question
				: icon == C1MessageBoxIcon.Information ? MessageBoxImage.Information
				: MessageBoxImage.None;
			// WPF's MessageBox.Show blocks until it is closed. ComponentOne's Silverlight
			// C1MessageBox returns at once.
			MessageBox.Show(message, caption, MessageBoxButton.OK, image);
		}
	}
}
