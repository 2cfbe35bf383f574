// Stand-in for Silverlight's System.Windows.Browser.HtmlPage (the hosting browser page): the page address is the
// address the WPF browser application was started from, and navigating opens the address in the browser.
using System.Diagnostics;
using System.Windows.Interop;

namespace System.Windows.Browser
{
	public static class HtmlPage
	{
		public static HtmlWindow Window { get; } = new HtmlWindow();

		public static HtmlDocument Document { get; } = new HtmlDocument();
	}

	public sealed class HtmlWindow
	{
		public void Navigate(Uri navigateToUri, string target)
		{
			Process.Start(navigateToUri.AbsoluteUri);
		}
	}

	public sealed class HtmlDocument
	{
		public Uri DocumentUri => BrowserInteropHelper.Source;
	}
}
