namespace C1.Silverlight.RichTextBox
{
	/// <summary>
	/// Represents tool button to insert an image.
	/// It has Large style for the C1Ribbon RichTextBox.
	/// </summary>
	public class C1InsertImageLargeTool : C1InsertImageTool
	{
		/// <summary>
		/// Initialize a Large Insert Image Tool.
		/// </summary>
		public C1InsertImageLargeTool()
		{
			// Changes only the style key; the insert image behaviour comes unchanged from the base
			// class.
			DefaultStyleKey = typeof(C1InsertImageLargeTool);
		}
	}
}
