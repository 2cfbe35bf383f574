namespace C1.Silverlight.RichTextBox
{
	/// <summary>
	/// Represents tool button to change view mode to print.
	/// It can be useful in enterprise scenarios to create data entry forms without coding.
	/// </summary>
	public class C1PrintViewTool : C1ToggleButtonTool<TextViewMode?>
	{
		/// <summary>
		/// Represents Print View Tool.
		/// </summary>
		public C1PrintViewTool()
		{
			DefaultStyleKey = typeof(C1PrintViewTool);
			System.Windows.Controls.ToolTipService.SetToolTip(this, C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar.View_PrintLayout);
		}

		protected override void SetValue(Documents.C1TextRange range, TextViewMode? value)
		{
			// Value is never null here, because the base class only passes CheckedValue or
			// UnCheckedValue, and both are set.
			RichTextBox.ViewMode = value.Value;
		}

		protected override TextViewMode? GetValue(Documents.C1TextRange range)
		{
			return RichTextBox.ViewMode;
		}

		/// <summary>
		/// Value for Checked state of the C1PrintViewTool tool.
		/// </summary>
		protected override TextViewMode? CheckedValue
		{
			// Print when checked and Draft when unchecked; the draft view tool uses the same two
			// modes the other way round.
			get { return TextViewMode.Print; }
		}

		/// <summary>
		/// Value for UnChecked state of the C1PrintViewTool tool.
		/// </summary>
		protected override TextViewMode? UnCheckedValue
		{
			get { return TextViewMode.Draft; }
		}
	}
}
