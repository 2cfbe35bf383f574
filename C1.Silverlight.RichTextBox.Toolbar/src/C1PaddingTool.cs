using System.Windows;

namespace C1.Silverlight.RichTextBox
{
	/// <summary>
	/// Represents tool combobox to change the padding of paragraph containing selection.It can be used like ToolbarComboBox.
	/// </summary>
	public class C1PaddingTool : C1ThicknessTool
	{
		/// <summary>
		/// Represents Padding Tool.
		/// </summary>
		public C1PaddingTool()
		{
			DefaultStyleKey = typeof(C1PaddingTool);
			System.Windows.Controls.ToolTipService.SetToolTip(this, C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar.Paragraph_Padding);
		}

		protected override Thickness GetValue(Documents.C1TextRange range)
		{
			// Reads the padding of the paragraph that holds the selection.
			return range.Padding;
		}

		protected override void SetValue(Documents.C1TextRange range, Thickness value)
		{
			// Sets the padding of the paragraph that holds the selection.
			range.Padding = value;
		}
	}
}
