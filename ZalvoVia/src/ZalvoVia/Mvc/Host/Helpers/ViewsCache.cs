using System.Collections.Concurrent;
using System.Web;
using System.Web.Mvc;

namespace ZalvoVia.Mvc.Host.Helpers
{
	/// <summary>
	/// Where views were found, kept for the life of the application (the framework's own cache, which it wraps,
	/// lets them expire with the request cache).
	/// </summary>
	public class ViewsCache : IViewLocationCache
	{
		private readonly IViewLocationCache inner;
		private readonly ConcurrentDictionary<string, string> locations = new ConcurrentDictionary<string, string>();

		public ViewsCache(IViewLocationCache inner)
		{
			this.inner = inner;
		}

		public string GetViewLocation(HttpContextBase httpContext, string key)
		{
			string location;
			return locations.TryGetValue(key, out location) ? location : inner.GetViewLocation(httpContext, key);
		}

		public void InsertViewLocation(HttpContextBase httpContext, string key, string virtualPath)
		{
			locations[key] = virtualPath;
			inner.InsertViewLocation(httpContext, key, virtualPath);
		}
	}
}
