using System;
using System.IO;
using System.Web;
using TorveNor.ServiceLayer.Services.Folder;

namespace ZalvoVia.Mvc.Host.Helpers
{
	/// <summary>
	/// What kind of browser a request comes from, as the Force* query switches (Global.asax.cs) set it in the session
	/// or the ContextDisplayType cookie, else as its user agent tells (phones: "Mobi", "iPhone", "Android"; tablets:
	/// "iPad", "Tablet", Android without "Mobile"); and the views and URLs that follow from it.
	/// </summary>
	public static class Helpers
	{
		/// <summary>The session key and the mobile views' name of MvcApplication (Global.asax.cs).</summary>
		private const string BROWSER_DISPLAY_TYPE = "BROWSER-DISPLAY-TYPE", MOBILE_VIEW_NAME = "Mobile";

		/// <summary>The display type the request was forced to, if any.</summary>
		private static DisplayType? GetForcedDisplayType(HttpContext context)
		{
			if (context == null) return null;
			if (context.Session != null && context.Session[BROWSER_DISPLAY_TYPE] is DisplayType)
				return (DisplayType)context.Session[BROWSER_DISPLAY_TYPE];
			HttpCookie cookie = context.Request.Cookies["ContextDisplayType"];
			DisplayType type;
			if (cookie != null && Enum.TryParse(cookie.Value, out type)) return type;
			return null;
		}

		private static string UserAgent(HttpContext context)
		{
			return context == null ? "" : context.Request.UserAgent ?? "";
		}

		public static bool IsMobileRequest(HttpContext context)
		{
			string agent = UserAgent(context);
			return agent.IndexOf("Mobi", StringComparison.OrdinalIgnoreCase) >= 0 || agent.IndexOf("iPhone", StringComparison.OrdinalIgnoreCase) >= 0
				|| agent.IndexOf("Android", StringComparison.OrdinalIgnoreCase) >= 0 || agent.IndexOf("iPad", StringComparison.OrdinalIgnoreCase) >= 0;
		}

		public static bool IsTablet(HttpContext context)
		{
			string agent = UserAgent(context);
			return agent.IndexOf("iPad", StringComparison.OrdinalIgnoreCase) >= 0 || agent.IndexOf("Tablet", StringComparison.OrdinalIgnoreCase) >= 0
				|| (agent.IndexOf("Android", StringComparison.OrdinalIgnoreCase) >= 0 && agent.IndexOf("Mobile", StringComparison.OrdinalIgnoreCase) < 0);
		}

		public static bool IsTabletOrForceTablet()
		{
			DisplayType? forced = GetForcedDisplayType(HttpContext.Current);
			return forced.HasValue ? forced == DisplayType.NoSLTablet || forced == DisplayType.Tablet : IsTablet(HttpContext.Current);
		}

		/// <summary>A phone (a mobile device other than a tablet), or a request forced to the mobile display.</summary>
		public static bool IsMobileNotIpad(HttpContext context)
		{
			DisplayType? forced = GetForcedDisplayType(context);
			if (forced.HasValue) return forced == DisplayType.Mobile;
			return IsMobileRequest(context) && !IsTablet(context);
		}

		public static bool IsMobileNotIpad()
		{
			return IsMobileNotIpad(HttpContext.Current);
		}

		public static bool IsIEBrowser()
		{
			string agent = UserAgent(HttpContext.Current);
			return agent.IndexOf("MSIE ", StringComparison.Ordinal) >= 0 || agent.IndexOf("Trident/", StringComparison.Ordinal) >= 0;
		}

		/// <summary>Whether the portal embeds its Silverlight client: on a desktop browser not forced to plain HTML.</summary>
		public static bool ShowSilverlight()
		{
			HttpContext context = HttpContext.Current;
			DisplayType? forced = GetForcedDisplayType(context);
			if (forced.HasValue) return forced == DisplayType.Desktop || forced == DisplayType.HTMLWithSLRuntimeForms;
			return !IsMobileRequest(context);
		}

		/// <summary>The view's mobile variant ("X.Mobile.cshtml") for a phone where it exists, else the view.</summary>
		public static string GetView(string path)
		{
			HttpContext context = HttpContext.Current;
			if (context != null && IsMobileNotIpad(context))
			{
				string mobilePath = path.Substring(0, path.Length - ".cshtml".Length) + "." + MOBILE_VIEW_NAME + ".cshtml";
				if (File.Exists(context.Server.MapPath(mobilePath))) return mobilePath;
			}
			return path;
		}

		/// <summary>The portal's base address: scheme, authority and application path, without a trailing '/'.</summary>
		public static string GetBaseUri()
		{
			HttpRequest request = HttpContext.Current.Request;
			return string.Format("{0}://{1}{2}", request.Url.Scheme, request.Url.Authority, request.ApplicationPath.TrimEnd('/'));
		}
	}
}
