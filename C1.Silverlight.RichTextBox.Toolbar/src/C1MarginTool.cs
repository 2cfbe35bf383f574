using System.Windows;

namespace C1.Silverlight.RichTextBox
{
	/// <summary>
	/// Represents tool combobox to change the margin of paragraph containing selection.It can be used like ToolbarComboBox.
	/// </summary>
	public class C1MarginTool : C1ThicknessTool
	{
		/// <summary>
		/// Represents Margin Tool.
		/// </summary>
		public C1MarginTool()
		{
			DefaultStyleKey = typeof(C1MarginTool);
			System.Windows.Controls.ToolTipService.SetToolTip(this, C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar.Paragraph_Margin);
		}

		protected override Thickness GetValue(Documents.C1TextRange range)
		{
			// Reads the margin of the paragraph that holds the selection.
			return range.Margin;
		}

		protected override void SetValue(Documents.C1TextRange range, Thickness value)
		{
			// Sets the margin of the paragraph that holds the selection.
			range.Margin = value;
		}
	}
}
