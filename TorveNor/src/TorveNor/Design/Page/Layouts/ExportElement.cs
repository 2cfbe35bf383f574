namespace TorveNor.Design.Page.Layouts
{
	/// <summary>One element of a print layout tree (what a form or page exports for printing).</summary>
	public abstract class ExportElement
	{
	}
}
