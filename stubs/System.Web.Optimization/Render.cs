// Stand-in for System.Web.Optimization's Scripts and Styles helpers (the package is not served): a bundle's
// path renders one tag per file of the bundle; any other path renders one tag for itself.
using System.Collections.Generic;
using System.Text;

namespace System.Web.Optimization
{
	public static class Scripts
	{
		public static IHtmlString Render(params string[] paths)
		{
			return Tags.Render("<script src=\"{0}\"></script>", paths);
		}
	}

	public static class Styles
	{
		public static IHtmlString Render(params string[] paths)
		{
			return Tags.Render("<link href=\"{0}\" rel=\"stylesheet\"/>", paths);
		}
	}

	internal static class Tags
	{
		internal static IHtmlString Render(string tagFormat, string[] paths)
		{
			StringBuilder html = new StringBuilder();
			foreach (string path in paths)
			{
				Bundle bundle = BundleTable.Bundles.GetBundleFor(path);
				IEnumerable<string> files = bundle != null ? bundle.EnumerateFiles() : new[] { path };
				foreach (string file in files)
				{
					string url = file.StartsWith("~", StringComparison.Ordinal) ? VirtualPathUtility.ToAbsolute(file) : file;
					html.AppendFormat(tagFormat, HttpUtility.HtmlAttributeEncode(url)).AppendLine();
				}
			}
			return new HtmlString(html.ToString());
		}
	}
}
