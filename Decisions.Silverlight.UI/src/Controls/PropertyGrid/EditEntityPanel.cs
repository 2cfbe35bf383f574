namespace Decisions.Silverlight.UI.Controls.PropertyGrid
{
	/// <summary>A panel that edits an entity in place.</summary>
	public class EditEntityPanel : System.Windows.Controls.ContentControl
	{
	}
}
