/*
 * Carries what is needed to render one controller action: its action and controller names, a
 * title, display flags and a parameter map, which GetRouteDict turns into URL-decoded route
 * values.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace ZalvoVia.Mvc.Host.Controllers
{
    public partial class ActionController : DecisionsController
    {
    }
    public class ActionDetailsModel
    {
        public ActionDetailsModel()
        {
        }
        string _actionName;
        public string ActionName { get { return _actionName; } set { _actionName = value; } }
        string _controllerName;
        public string ControllerName { get { return _controllerName; } set { _controllerName = value; } }
        string _title;
        public string Title { get { return _title; } set { _title = value; } }
        bool _hideHeader;
        public bool HideHeader { get { return _hideHeader; } set { _hideHeader = value; } }
        bool _goToHomePage;
        public bool GoToHomePage { get { return _goToHomePage; } set { _goToHomePage = value; } }
        bool _doNotLoadScriptsAndStyles;
        public bool DoNotLoadScriptsAndStyles { get { return _doNotLoadScriptsAndStyles; } set { _doNotLoadScriptsAndStyles = value; } }
        Dictionary<string, object> _paramsPair;
        public Dictionary<string, object> ParamsPair { get { return _paramsPair; } set { _paramsPair = value; } }
        /// <summary>
        /// Decodes each key and value. A string value is decoded as is, so "a%20b" becomes "a b". A
        /// string array yields only its first element, decoded. Any other value, or an empty array,
        /// becomes null. A null ParamsPair, or two keys that decode to the same text, makes
        /// ToDictionary throw.
        /// </summary>
        public Dictionary<string, object> GetRouteDict()
        {
            return ParamsPair.ToDictionary(
                o => HttpUtility.UrlDecode(o.Key),
                o => o.Value is string ? (object)(HttpUtility.UrlDecode(o.Value as string)) : HttpUtility.UrlDecode((o.Value as string[] ?? new string[0]).FirstOrDefault()));
        }
    }
}
