/*
 * Names the style fragment kinds, covering resources like colors, icons, fonts and brushes plus
 * default sets for desktop, mobile and slate.
 */
using TorveNor;
using System.Web;
using TorveNor.Design.ConfigurationStorage.Attributes;
using System.Drawing;
using System.Xml.Serialization;
using TorveNor.ServiceLayer.Actions.Common;
using TorveNor.Data.ORMapper;

namespace ZalvoVia.MVC.Host.Controllers
{
    public enum FragmentType
    {
        Colors,
        Icons,
        Gradients,
        Fonts,
        Shapes,
        Brushes,
        Images,
        Defaults,
        DesktopDefaults,
        MobileDefaults,
        SlateDefaults
    }

}
