// Stand-in for ComponentOne's C1RichTextBoxToolbar (toolbar assembly): the tools of this assembly in a row, all
// bound to the toolbar's RichTextBox.
using System.Windows;
using System.Windows.Controls;

namespace C1.Silverlight.RichTextBox
{
	public class C1RichTextBoxToolbar : ContentControl
	{
		public static readonly DependencyProperty RichTextBoxProperty =
			DependencyProperty.Register("RichTextBox", typeof(C1RichTextBox), typeof(C1RichTextBoxToolbar));

		public C1RichTextBoxToolbar()
		{
			// The tools bind their RichTextBox to the DataContext's (C1RichTextTool.Initialize).
			DataContext = this;
			var tools = new WrapPanel();
			foreach (var tool in new FrameworkElement[]
			{
				new C1CutTool(), new C1CopyTool(), new C1PasteTool(), new C1UndoTool(), new C1RedoTool(),
				new C1UnderlineTool(), new C1SubscriptTool(), new C1SuperscriptTool(), new C1TextHighlightTool(),
				new C1RightAlignTool(), new C1NumberingTool(), new C1ParagraphColorTool(), new C1MarginTool(), new C1PaddingTool(),
				new C1InsertHyperlinkTool(), new C1RemoveHyperlinkTool(), new C1InsertImageTool(), new C1InsertSymbolTool(),
				new C1InsertTableTool(), new C1InsertRowsBelowTool(), new C1MergeCellsTool(), new C1FindAndReplaceTool(),
				new C1DraftViewTool(), new C1PrintViewTool(), new C1ZoomComboTool(), new C1ZoomSliderTool(),
			})
			{
				tool.Margin = new Thickness(1);
				tools.Children.Add(tool);
			}
			Content = tools;
		}

		public C1RichTextBox RichTextBox
		{
			get { return (C1RichTextBox)GetValue(RichTextBoxProperty); }
			set { SetValue(RichTextBoxProperty, value); }
		}
	}
}
