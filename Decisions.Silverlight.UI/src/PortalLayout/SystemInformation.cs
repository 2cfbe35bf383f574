namespace Decisions.Silverlight.UI.PortalLayout
{
	/// <summary>Facts about the machine the portal runs on.</summary>
	public class SystemInformation
	{
	}
}
