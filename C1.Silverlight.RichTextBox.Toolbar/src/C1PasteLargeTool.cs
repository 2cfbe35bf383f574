namespace C1.Silverlight.RichTextBox
{
	/// <summary>
	/// Represents tool button to paste from clipboard.
	/// It has Large style for the C1Ribbon RichTextBox.
	/// </summary>
	public class C1PasteLargeTool : C1PasteTool
	{
		/// <summary>
		/// Initialize a Large Paste Tool.
		/// </summary>
		public C1PasteLargeTool()
		{
			DefaultStyleKey = typeof(C1PasteLargeTool);
		}
	}
}
