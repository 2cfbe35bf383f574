namespace TorveNor.ServiceLayer.Services.Folder
{
	/// <summary>A page of a folder shown in the portal.</summary>
	public class SilverlightPortalPage
	{
	}
}
