using System.Web;
using TorveNor.ServiceLayer.Services.Folder;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
	/// <summary>The device the current request comes from, as the folder pages' DeviceType names it.</summary>
	public static class Utilities
	{
		public static string CurrentDeviceType
		{
			get
			{
				if (Helpers.Helpers.IsMobileNotIpad(HttpContext.Current)) return DisplayType.Mobile.ToString();
				if (Helpers.Helpers.IsTabletOrForceTablet()) return DisplayType.Tablet.ToString();
				return DisplayType.Desktop.ToString();
			}
		}
	}
}
