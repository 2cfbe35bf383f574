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
			_jsApiSerivceScriptFolder = new Lazy<string>(() => Server.MapPath(JsApiSerivceScriptRelativeFolder), true);
		}
		public ActionResult Script(string serviceName)
		{
			var scriptPath = Path.Combine(JsApiSerivceScriptFolder, string.Format("{0}.js", serviceName));

			if (!Directory.Exists(JsApiSerivceScriptFolder)) {
				string vendorScints = Server.MapPath("~/../scripts");
				if (Directory.Exists(vendorScints)) {
					string file = Path.Combine(vendorScints, string.Format("{0}.js", serviceName));
					if (System.IO.File.Exists(file)) {
						scriptPath = file;
					}
				}
			}
			if (!System.IO.File.Exists(scriptPath))
				return new HttpNotFoundResult();

			return File(scriptPath, JsMimeType);
		}
	}
}
