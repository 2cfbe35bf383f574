/*
 * An empty SilverPart subclass that declares no members, so it behaves exactly like its base.
 */
using System.Windows.Controls;
using System.Windows;
using Decisions.Silverlight.UI.Controls;
using Welnotec.Designers.Forms.Controls;
using Welnotec.Components.Page.PageViewer;

namespace Welnotec.Components.Page.ServiceCatalog
{
    public class ServiceCatalogPart : SilverPart
    {
      
    }
}
