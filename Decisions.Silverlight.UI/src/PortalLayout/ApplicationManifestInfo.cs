namespace Decisions.Silverlight.UI.PortalLayout
{
	/// <summary>The running application's manifest.</summary>
	public class ApplicationManifestInfo
	{
	}
}
