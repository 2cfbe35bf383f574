namespace C1.Silverlight.RichTextBox
{
	/// <summary>
	/// Represents tool button to change view mode to draft.
	/// It can be useful in enterprise scenarios to create data entry forms without coding.
	/// </summary>
	public class C1DraftViewTool : C1ToggleButtonTool<TextViewMode?>
	{
		/// <summary>
		/// Represents Draft View Tool.
		/// </summary>
		public C1DraftViewTool()
		{
			DefaultStyleKey = typeof(C1DraftViewTool);
			System.Windows.Controls.ToolTipService.SetToolTip(this, C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar.View_Draft);
		}

		protected override void SetValue(Documents.C1TextRange range, TextViewMode? value)
		{
			// Value is never null here, because the base class only passes CheckedValue or
			// UnCheckedValue, and both are set.
			RichTextBox.ViewMode  = value.Value;
		}

		protected override TextViewMode? GetValue(Documents.C1TextRange range)
		{
			return RichTextBox.ViewMode;
		}

		/// <summary>
		/// Value for Checked state of the C1DraftViewTool tool.
		/// </summary>
		protected override TextViewMode? CheckedValue
		{
			// Draft when checked and Print when unchecked; the print view tool uses the same two
			// modes the other way round, so the two buttons stay opposite each other.
			get { return TextViewMode.Draft; }
		}

		/// <summary>
		/// Value for UnChecked state of the C1DraftViewTool tool.
		/// </summary>
		protected override TextViewMode? UnCheckedValue
		{
			get { return TextViewMode.Print; }
		}
	}
}
