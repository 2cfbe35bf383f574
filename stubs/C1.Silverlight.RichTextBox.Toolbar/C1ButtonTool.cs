// Stand-in for ComponentOne's C1ButtonTool (toolbar assembly): a button that, for the editor it is bound to, runs
// Do on the current selection as one undoable change.
using System.Windows;
using System.Windows.Controls;
using C1.Silverlight.RichTextBox.Documents;

namespace C1.Silverlight.RichTextBox
{
	public abstract class C1ButtonTool : Button
	{
		public static readonly DependencyProperty RichTextBoxProperty = C1RichTextTool.RegisterProperty(typeof(C1ButtonTool));

		protected C1ButtonTool()
		{
			TrimRuns = true;
			C1RichTextTool.Initialize(this, RichTextBoxProperty);
		}

		public C1RichTextBox RichTextBox
		{
			get { return (C1RichTextBox)GetValue(RichTextBoxProperty); }
			set { SetValue(RichTextBoxProperty, value); }
		}

		/// <summary>Whether the selection is cut out of its runs before Do.</summary>
		public bool TrimRuns { get; set; }

		protected abstract void Do(C1TextRange range);

		protected override void OnClick()
		{
			base.OnClick();
			if (RichTextBox == null) return;
			var range = RichTextBox.Selection;
			if (TrimRuns) range.TrimRuns();
			using (new DocumentHistoryGroup(RichTextBox.DocumentHistory))
				Do(range);
			RichTextBox.Focus();
		}

		/// <summary>A modal window around one of the toolbar's dialogs.</summary>
		protected C1Window CreateWindow(FrameworkElement content, string title)
		{
			return new C1Window(content, title);
		}
	}
}
