namespace TorveNor.Design.Page
{
	/// <summary>Page settings a form gives for its PDF export.</summary>
	public class PDFSettings
	{
	}
}
