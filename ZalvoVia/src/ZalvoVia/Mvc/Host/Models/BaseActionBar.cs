/*
 * Settings for an action bar: two minimum action counts and a show-all flag.
 */
using Welnotec.Components.Page;
using System.Web;

namespace ZalvoVia.Mvc.Host.Models
{
    public class BaseActionBar
    {
        public int MinPrimaryActions { get; set; }
        public int MinSecondaryActions { get; set; }
        public bool ShowAllButton { get; set; }
    }
}
