using System;
using System.Web;

namespace TorveNor.ServiceLayer.Services.Theme
{
    /// <summary>Where a theme's resources lie in the web portal.</summary>
    public static class ThemeUtils
    {
        /// <summary>The address of the theme's resource image ("LogoImage": Content/Images/LogoImage.png of the portal).</summary>
        public static string GetThemeResourceUrl(string webRootPath, string resourceKey)
        {
            return new Uri(new Uri("http://localhost"), VirtualPathUtility.ToAbsolute("~/Content/Images/" + resourceKey + ".png")).AbsoluteUri;
        }
    }
}
