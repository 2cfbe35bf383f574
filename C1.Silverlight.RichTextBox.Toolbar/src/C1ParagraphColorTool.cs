using System.Linq;
using System.Windows.Media;
using C1.Silverlight.RichTextBox.Documents;

namespace C1.Silverlight.RichTextBox
{
	/// <summary>
	/// Represents tool combobox to change paragraph background color containing selection.It can be used like ToolbarComboBox.
	/// </summary>
	public class C1ParagraphColorTool : C1ColorTool
	{
		/// <summary>
		/// Represents Paragraph Color Tool.
		/// </summary>
		public C1ParagraphColorTool()
		{
			DefaultStyleKey = typeof(C1ParagraphColorTool);
			System.Windows.Controls.ToolTipService.SetToolTip(this, C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar.Paragraph_ParagraphColor);
		}

		protected override void SetValue(C1TextRange range, Brush brush)
		{
			// When either end of the selection is inside a run, the colour goes on the text
			// itself, unless the selection covers the whole content of one table cell.
			if(range.Start.Element is C1Run || range.End.Element is C1Run)
			{
				// The first element has nothing before it, the last has nothing after it, and only
				// one cell is involved, so the whole cell is selected; in that case the cell's
				// block background is coloured instead.
				if(range.Start.Element.PreviousSibling == null && range.End.Element.NextSibling == null && range.Cells.Count() == 1)
				{
					// An empty range at the start of that cell, so that BlockBackground colours
					// the cell's block.
					range = new C1TextRange(new C1TextPointer(range.Cells.ToList()[0], 0), new C1TextPointer(range.Cells.ToList()[0], 0));
					range.BlockBackground = brush;
					return;
				}
				range.InlineBackground = brush;
				return;
			}
			range.BlockBackground = brush;
		}
	}
}
