using C1.Silverlight.RichTextBox.Documents;

namespace C1.Silverlight.RichTextBox
{
	/// <summary>
	/// Represents tool button to remove a hyperlink.
	/// It can be useful in enterprise scenarios to create data entry forms without coding.It can be used like ToolbarButton.
	/// </summary>
	public class C1RemoveHyperlinkTool : C1ButtonTool
	{
		/// <summary>
		/// Represents RemoveHyperlinkTool.
		/// </summary>
		public C1RemoveHyperlinkTool()
		{
			DefaultStyleKey = typeof(C1RemoveHyperlinkTool);
			System.Windows.Controls.ToolTipService.SetToolTip(this, C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar.Insert_RemoveHyperlink);
		}

		/// <summary>
		/// Remove Hyperlink at current selection.
		/// </summary>
		protected override void Do(C1TextRange range)
		{
			// The hyperlinks are removed in each editable part of the selection separately.
			foreach(var editRange in range.EditRanges)
			{
				editRange.RemoveHyperlinks();
			}
		}	
	}
}
