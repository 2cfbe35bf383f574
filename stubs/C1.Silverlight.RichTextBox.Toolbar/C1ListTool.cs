// Stand-in for ComponentOne's C1ListTool (toolbar assembly): a toggle that makes the selected paragraphs a list
// with MarkerStyle, or plain paragraphs again.
using System.Windows;
using System.Windows.Controls.Primitives;
using C1.Silverlight.RichTextBox.Documents;

namespace C1.Silverlight.RichTextBox
{
	/// <summary>
	/// Checked when the selection's marker equals MarkerStyle; a click sets or clears it as one
	/// undoable change.
	/// </summary>
	public class C1ListTool : ToggleButton, IUpdateableTool
	{
		public static readonly DependencyProperty RichTextBoxProperty = C1RichTextTool.RegisterProperty(typeof(C1ListTool));

		public C1ListTool()
		{
			C1RichTextTool.Initialize(this, RichTextBoxProperty);
		}

		public C1RichTextBox RichTextBox
		{
			get { return (C1RichTextBox)GetValue(RichTextBoxProperty); }
			set { SetValue(RichTextBoxProperty, value); }
		}

		public TextMarkerStyle MarkerStyle { get; set; }

		public void Update()
		{
			IsChecked = RichTextBox != null && RichTextBox.Selection.ListMarkerStyle == MarkerStyle;
		}

		protected override void OnClick()
		{
			base.OnClick();
			if (RichTextBox == null) return;
			using (new DocumentHistoryGroup(RichTextBox.DocumentHistory))
				RichTextBox.Selection.ListMarkerStyle = IsChecked == true ? MarkerStyle : null;
			RichTextBox.Focus();
		}
	}
}
