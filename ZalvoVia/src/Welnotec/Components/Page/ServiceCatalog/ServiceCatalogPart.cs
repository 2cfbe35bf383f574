/*
 * Declares an empty page part that adds nothing to SilverPart.
 */
using Decisions.Silverlight.UI.Controls;


namespace Welnotec.Components.Page.ServiceCatalog
{
	public class ServiceCatalogPart : SilverPart
	{
	}
}
