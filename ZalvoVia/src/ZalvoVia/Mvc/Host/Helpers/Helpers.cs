using System;
using System.IO;
using System.Linq;
using System.Web;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.ServiceLayer.Services.Theme;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Utilities;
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
			return string.Format("{0}://{1}{2}", request.Url.Scheme, request.Url.Authority, (HttpRuntime.AppDomainAppVirtualPath ?? "").TrimEnd('/'));
		}
		/// <summary>The portal's base address (as GetBaseUri gives it).</summary>
		public static string GetPortalBaseURL()
		{
			return GetBaseUri();
		}
		/// <summary>The portal's address inside the site (its application path), without a trailing '/'.</summary>
		public static string GetInternalPortalBaseURL()
		{
			return (HttpRuntime.AppDomainAppVirtualPath ?? "").TrimEnd('/');
		}

		/// <summary>A designer gradient as css: a background linear-gradient, or with isBorder its first stop as the border color.</summary>
		public static string GetStyleForLinearGradientColor(DesignerGradient[] gradient, DesignerGradientDirection direction, bool isBorder, bool isImportant)
		{
			if (gradient == null || gradient.Length == 0) return string.Empty;
			return GetGradientStyle(gradient.Select(g => new ThemeGradientBreak { Color = g.Color, Offset = g.Offset }).ToArray(), direction, isBorder, isImportant);
		}

		/// <summary>The css of the current theme's brush "Category.Control.Property": its color, or its gradient (with firstColorOnly its first stop).</summary>
		public static string GetStyleForThemeKey(string themeKey, DesignerGradientDirection direction = DesignerGradientDirection.LeftToRight, bool isFontColor = false, bool isImportant = false, bool isBorder = false, bool firstColorOnly = false)
		{
			if (string.IsNullOrEmpty(themeKey) || themeKey.Split('.').Length < 3) return string.Empty;
			string themeName = null;
			ThemeData theme = ServerCache.GetUserThemeData(ref themeName);
			if (theme == null) return string.Empty;
			int last = themeKey.LastIndexOf('.'), control = themeKey.LastIndexOf('.', last - 1);
			ThemeBrush brush = theme.Brushes.FirstOrDefault(b => b.Category == themeKey.Substring(0, control) && b.Control == themeKey.Substring(control + 1, last - control - 1) && b.Property == themeKey.Substring(last + 1));
			if (brush == null) return string.Empty;
			ThemeGradient gradient = brush.Gradient == null ? null : theme.Gradients.FirstOrDefault(g => g.Name == brush.Gradient);
			ThemeGradientBreak[] stops = gradient != null && gradient.Gradients.Length > 0
				? gradient.Gradients.Select(g => new ThemeGradientBreak { Color = ThemeColorValue(theme, g.Color), Offset = g.Offset }).ToArray()
				: new[] { new ThemeGradientBreak { Color = ThemeColorValue(theme, brush.Color) } };
			if (string.IsNullOrEmpty(stops[0].Color)) return string.Empty;
			if (isFontColor) return string.Format("color:{0}{1};", HtmlHelperExtensions.GetRGBAColorForGradient(stops[0].Color), isImportant ? " !important" : "");
			return GetGradientStyle(firstColorOnly ? stops.Take(1).ToArray() : stops, direction, isBorder, isImportant);
		}

		private static string ThemeColorValue(ThemeData theme, string name)
		{
			ThemeColor color = theme.Colors.FirstOrDefault(c => c.Name == name);
			return color != null ? color.Color : name;
		}

		private static string GetGradientStyle(ThemeGradientBreak[] stops, DesignerGradientDirection direction, bool isBorder, bool isImportant)
		{
			string important = isImportant ? " !important" : "";
			if (isBorder || stops.Length == 1)
				return string.Format("{0}:{1}{2};", isBorder ? "border-color" : "background", HtmlHelperExtensions.GetRGBAColorForGradient(stops[0].Color), important);
			string to = direction == DesignerGradientDirection.LeftToRight ? "to right" : direction == DesignerGradientDirection.TopToBottom ? "to bottom" : "to bottom right";
			return string.Format("background:linear-gradient({0},{1}){2};", to,
				string.Join(",", stops.Select(s => string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1}%", HtmlHelperExtensions.GetRGBAColorForGradient(s.Color), s.Offset * 100))), important);
		}
	}
}
