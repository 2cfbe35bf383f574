// Stand-in for System.Web.Optimization's bundles (the package is not served): a bundle is the list of
// files it includes; its files are served one by one, as the real library does with optimizations off.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Web.Optimization
{
	public class Bundle
	{
		private readonly List<string> includes = new List<string>();

		public Bundle(string virtualPath)
		{
			Path = virtualPath;
		}

		public string Path { get; private set; }

		public virtual Bundle Include(params string[] virtualPaths)
		{
			includes.AddRange(virtualPaths);
			return this;
		}

		public virtual Bundle IncludeDirectory(string directoryVirtualPath, string searchPattern)
		{
			includes.Add(directoryVirtualPath.TrimEnd('/') + "/" + searchPattern);
			return this;
		}

		/// <summary>The app-relative paths of the included files that exist, wildcards expanded, in the order included.</summary>
		public IEnumerable<string> EnumerateFiles()
		{
			HttpServerUtility server = HttpContext.Current.Server;
			foreach (string include in includes)
			{
				string directory = VirtualPathUtility.GetDirectory(include);
				string physical = server.MapPath(directory);
				if (!Directory.Exists(physical))
					continue;
				foreach (string file in Directory.GetFiles(physical, VirtualPathUtility.GetFileName(include)).OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
					yield return directory + System.IO.Path.GetFileName(file);
			}
		}
	}

	public class ScriptBundle : Bundle
	{
		public ScriptBundle(string virtualPath) : base(virtualPath) { }
	}

	public class StyleBundle : Bundle
	{
		public StyleBundle(string virtualPath) : base(virtualPath) { }
	}

	public class BundleCollection : IEnumerable<Bundle>
	{
		private readonly List<Bundle> bundles = new List<Bundle>();

		public void Add(Bundle bundle)
		{
			bundles.RemoveAll(b => string.Equals(b.Path, bundle.Path, StringComparison.OrdinalIgnoreCase));
			bundles.Add(bundle);
		}

		public Bundle GetBundleFor(string bundleVirtualPath)
		{
			return bundles.FirstOrDefault(b => string.Equals(b.Path, bundleVirtualPath, StringComparison.OrdinalIgnoreCase));
		}

		public IEnumerator<Bundle> GetEnumerator()
		{
			return bundles.GetEnumerator();
		}

		Collections.IEnumerator Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public static class BundleTable
	{
		private static readonly BundleCollection bundles = new BundleCollection();

		public static BundleCollection Bundles
		{
			get { return bundles; }
		}
	}
}
