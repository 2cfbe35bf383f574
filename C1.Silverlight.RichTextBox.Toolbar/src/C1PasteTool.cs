using C1.Silverlight.RichTextBox.Documents;

namespace C1.Silverlight.RichTextBox
{
	/// <summary>
	/// Represents tool button to paste from clipboard.
	/// It can be useful in enterprise scenarios to create data entry forms without coding.It can be used like ToolbarButton.
	/// </summary>
	public class C1PasteTool : C1ButtonTool
	{
		/// <summary>
		/// Represents Paste Tool.
		/// </summary>
		public C1PasteTool()
		{
			DefaultStyleKey = typeof(C1PasteTool);
			System.Windows.Controls.ToolTipService.SetToolTip(this, C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar.Tools_Paste);
		}
		
		/// <summary>
		/// Paste in current selection.
		/// </summary>
		protected override void Do(C1TextRange range)
		{
			// Pastes through the editor's own clipboard support, so the range passed in is not
			// used and the clipboard content replaces the editor's current selection.
			RichTextBox.ClipboardPaste();
		}
	}
}
