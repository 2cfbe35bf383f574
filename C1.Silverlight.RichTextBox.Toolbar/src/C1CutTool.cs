using C1.Silverlight.RichTextBox.Documents;

namespace C1.Silverlight.RichTextBox
{
	/// <summary>
	/// Represents tool button to cut a selection to clipboard.
	/// It can be useful in enterprise scenarios to create data entry forms without coding.
	/// </summary>
	public class C1CutTool : C1ButtonTool
	{
		/// <summary>
		/// Represents Cut Tool.
		/// </summary>
		public C1CutTool()
		{
			DefaultStyleKey = typeof(C1CutTool);
			System.Windows.Controls.ToolTipService.SetToolTip(this, C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar.Tools_Cut);
		}

		/// <summary>
		/// Cut current selection.
		/// </summary>
		protected override void Do(C1TextRange range)
		{
			// Cuts through the editor's own clipboard support, so the range passed in is not used
			// and the editor's current selection is removed and placed on the clipboard.
			RichTextBox.ClipboardCut();
		}
	}
}
