namespace C1.Silverlight.RichTextBox
{
	/// <summary>
	/// Represents tool dropdown to find or replace text in a RichTextBox.
	/// It has Large style for the C1Ribbon RichTextBox.
	/// </summary>
	public class C1FindAndReplaceLargeTool : C1FindAndReplaceTool
	{
		/// <summary>
		/// Initialize a Large Find And Replace Tool.
		/// </summary>
		public C1FindAndReplaceLargeTool()
		{
			// Changes only the style key; the find and replace behaviour comes unchanged from the
			// base class.
			DefaultStyleKey = typeof(C1FindAndReplaceLargeTool);
		}
	}
}
