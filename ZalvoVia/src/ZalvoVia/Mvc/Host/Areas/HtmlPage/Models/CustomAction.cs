/*
 * Serializable description of a link action: its text, target address, category and whether it
 * opens in a new window.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Serialization;
using TorveNor;
using TorveNor.Data.ORMapper;
using System.ComponentModel;
using TorveNor.Design.Flow;
using TorveNor.ServiceLayer;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    [Serializable]
    public class CustomAction
    {
        public String LinkText { get; set; }
        public String LinkHref { get; set; }
        public String Category { get; set; }    
        public Boolean OpenInNewWindow { get; set; }
    
    }
}
