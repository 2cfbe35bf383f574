/*
 * Serves JavaScript files by service name from the mapped script folder. When that folder does not
 * exist, it looks instead in a scripts folder beside the site root. Every candidate path is
 * checked to stay inside its folder before it is used.
 */
using System;
using System.IO;
using System.Web.Mvc;

namespace ZalvoVia.Mvc.Host.Controllers
{
	public class ApiController : Controller
	{
		public const string JsMimeType = "text/javascript";
		public const string JsApiSerivceScriptRelativeFolder = @"~\Scripts\Lib\Decisions";
		private Lazy<string> _jsApiSerivceScriptFolder;
		public string JsApiSerivceScriptFolder => _jsApiSerivceScriptFolder.Value;

		public ApiController()
		{
			// The path is mapped on first access and computed once, even when several threads ask
			// at the same time.
			_jsApiSerivceScriptFolder = new Lazy<string>(() => Server.MapPath(JsApiSerivceScriptRelativeFolder), true);
		}
		public ActionResult Script(string serviceName)
		{
			var scriptPath = Path.Combine(JsApiSerivceScriptFolder, string.Format("{0}.js", serviceName));
			// Rejects names such as "../x" that resolve outside the script folder.
			if (!IsUnder(JsApiSerivceScriptFolder, scriptPath))
				return new HttpNotFoundResult();

			if (!Directory.Exists(JsApiSerivceScriptFolder)) {
				string vendorScints = Path.GetFullPath(Path.Combine(Server.MapPath("~"), "..", "scripts"));
				if (Directory.Exists(vendorScints)) {
					string file = Path.Combine(vendorScints, string.Format("{0}.js", serviceName));
					if (IsUnder(vendorScints, file) && System.IO.File.Exists(file)) {
						scriptPath = file;
					}
				}
			}
			if (!System.IO.File.Exists(scriptPath))
				return new HttpNotFoundResult();

			return File(scriptPath, JsMimeType);
		}

		private static bool IsUnder(string folder, string path)
		{
			// The trailing separator keeps a sibling such as "Decisions2" from counting as under
			// "Decisions".
			var root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
		}
	}
}
