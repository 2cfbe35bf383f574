// Stand-in for ComponentOne's C1.Silverlight.C1Window: a window around a content, shown modally.
using System.Windows;

namespace C1.Silverlight
{
	public class C1Window : Window
	{
		public C1Window(FrameworkElement content, string title)
		{
			Content = content;
			Title = title;
			SizeToContent = SizeToContent.WidthAndHeight;
			WindowStartupLocation = WindowStartupLocation.CenterOwner;
			if (Application.Current != null && Application.Current.MainWindow != null && Application.Current.MainWindow.IsVisible)
				Owner = Application.Current.MainWindow;
		}

		public void ShowModal()
		{
			// This blocks until the window closes. Silverlight's C1Window.ShowModal returns at
			// once.
			ShowDialog();
		}
	}
}
