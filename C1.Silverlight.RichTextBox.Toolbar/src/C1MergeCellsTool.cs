using C1.Silverlight.RichTextBox.Documents;

namespace C1.Silverlight.RichTextBox
{
	/// <summary>
	/// Represents tool button to merge cells.
	/// It can be useful in enterprise scenarios to create data entry forms without coding.
	/// </summary>
	public class C1MergeCellsTool : C1ButtonTool ,IUpdateableTool
	{
		/// <summary>
		/// Represents Merge Cells Tool.
		/// </summary>
		public C1MergeCellsTool()
		{
			DefaultStyleKey = typeof(C1MergeCellsTool);
			System.Windows.Controls.ToolTipService.SetToolTip(this, C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar.Tools_MergeCells);
			// Runs at the edges of the selection are kept as they are, so the selection handed to
			// Do still covers every cell the user picked.
			TrimRuns = false;
		}
		/// <summary>
		/// Refresh IsEnabled status property.
		/// </summary>
		public void Update()
		{
			IsEnabled = RichTextBox.Selection.CanMergeCells();
		}

		/// <summary>
		/// Merge cells.
		/// </summary>
		protected override void Do(C1TextRange range)
		{
			// The merge can return null; in that case the selection is left unchanged.
			C1TableCell mergedCell = range.MergeCells();
			if(mergedCell != null)
			{
				// The caret is moved into the merged cell so that the next edit lands inside it.
				RichTextBox.Selection = mergedCell.ContentRange;
			}
		}
	}
}
