using C1.Silverlight.RichTextBox.Documents;

namespace C1.Silverlight.RichTextBox
{
	/// <summary>
	/// Represents tool button to copy to clipboard.
	/// It can be useful in enterprise scenarios to create data entry forms without coding.
	/// </summary>
	public class C1CopyTool : C1ButtonTool
	{
		/// <summary>
		/// Represents Copy Tool.
		/// </summary>
		public C1CopyTool()
		{
			DefaultStyleKey = typeof(C1CopyTool);
			System.Windows.Controls.ToolTipService.SetToolTip(this, C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar.Tools_Copy);
		}

		/// <summary>
		/// Copy current selection.
		/// </summary>
		protected override void Do(C1TextRange range)
		{
			// Copies through the editor's own clipboard support, so the range passed in is not
			// used and the editor's current selection is what gets copied.
			RichTextBox.ClipboardCopy();
		}
	}
}
