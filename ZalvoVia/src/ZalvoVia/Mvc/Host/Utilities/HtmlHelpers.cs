/*
 * Static helpers for MVC views: one turns an ARGB hex color into RGB hex, the other copies an
 * object's properties into an ExpandoObject.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using System.Globalization;
using System.Dynamic;
using TorveNor.ServiceLayer.Services.ContextData;

namespace ZalvoVia.Mvc.Host.Utilities
{
	public static class HtmlHelpers
	{
		public static MvcHtmlString ArgbHexToRgbHex(string argbHexString)
		{
			int hexValue = int.Parse(argbHexString.Replace("#", ""), NumberStyles.HexNumber); 
			// The mask drops the alpha byte, so "#80FF0000" gives "FF0000"; X6 zero-pads the
			// result.
			return MvcHtmlString.Create((hexValue & 0xFFFFFF).ToString("X6"));
		}

        public static ExpandoObject ToExpando(this object anonymousObject) 
        {   
            // Underscores in property names become hyphens, so data_id becomes data-id.
            IDictionary<string, object> anonDictionary = HtmlHelper.AnonymousObjectToHtmlAttributes(anonymousObject);    
            IDictionary<string, object> expando = new ExpandoObject();
            foreach (KeyValuePair<string, object> item in anonDictionary)
                expando.Add(item); 
            return (ExpandoObject)expando;
        }
	}
}
