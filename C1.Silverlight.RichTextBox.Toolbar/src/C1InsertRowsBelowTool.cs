using C1.Silverlight.RichTextBox.Documents;

namespace C1.Silverlight.RichTextBox
{
	/// <summary>
	/// Represents tool button to insert rows below the current selection.
	/// It can be useful in enterprise scenarios to create data entry forms without coding.
	/// </summary>
	public class C1InsertRowsBelowTool : C1ButtonTool, IUpdateableTool
	{
		/// <summary>
		/// Represents InsertRowsBelowTool.
		/// </summary>
		public C1InsertRowsBelowTool()
		{
			DefaultStyleKey = typeof(C1InsertRowsBelowTool);
			System.Windows.Controls.ToolTipService.SetToolTip(this, C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar.Tools_InsertRowsBelow);
			// Runs at the edges of the selection are kept as they are, so the selection handed to
			// Do still matches the table cells the user picked.
			TrimRuns = false;
		}
		/// <summary>
		/// Refresh IsEnabled status property.
		/// </summary>
		public void Update()
		{
		  // The button is enabled only while the editor's current selection lies where rows or
		  // columns can be added.
		  IsEnabled = RichTextBox.Selection.CanInsertColumnsOrRows();
		}

		/// <summary>
		/// Insert rows below current selection.
		/// </summary>
		protected override void Do(C1TextRange range)
		{
		  range.InsertRowsBelow();
		}
	}
}
