/*
 * Static helpers for the current request, enum descriptions and email strings, used by the host
 * models.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;

namespace ZalvoVia.Mvc.Host.Models
{
    public static class Helper
    {
        public static string GetBaseUri()
        {
            HttpRequest request = HttpContext.Current.Request;
            if (request.ApplicationPath != null)
                return string.Format("{0}://{1}/{2}", request.Url.Scheme, request.Url.Authority, request.ApplicationPath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault());
            else
                return string.Empty;
        }

        /// <summary>
        /// Returns null when the member has no DescriptionAttribute.
        /// </summary>
        public static string GetDescription(this Enum enumeration)
        {
            var desc = enumeration.GetType().GetMember(enumeration.ToString())[0].GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false).Cast<System.ComponentModel.DescriptionAttribute>().SingleOrDefault();
            return desc == null ? null : desc.Description;
        }

        /// <summary>
        /// Matches against the whole input. A null input makes IsMatch throw ArgumentNullException.
        /// </summary>
        public static bool ValidateEmailAddress(string input)
        {
            System.Text.RegularExpressions.Regex mailregex =
                new System.Text.RegularExpressions.Regex(@"^[\w-\.]+@([\w-]+\.)+[\w-]{2,4}$");

            return mailregex.IsMatch(input);
        }
    }
}
