// Stand-in for ComponentOne's C1ToggleButtonTool<T> (toolbar assembly): a toggle that shows whether the selection
// has CheckedValue, and sets CheckedValue or UnCheckedValue on it when clicked.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls.Primitives;
using C1.Silverlight.RichTextBox.Documents;

namespace C1.Silverlight.RichTextBox
{
	public abstract class C1ToggleButtonTool<T> : ToggleButton, IUpdateableTool
	{
		public static readonly DependencyProperty RichTextBoxProperty = C1RichTextTool.RegisterProperty(typeof(C1ToggleButtonTool<T>));

		protected C1ToggleButtonTool()
		{
			TrimRuns = true;
			C1RichTextTool.Initialize(this, RichTextBoxProperty);
		}

		public C1RichTextBox RichTextBox
		{
			get { return (C1RichTextBox)GetValue(RichTextBoxProperty); }
			set { SetValue(RichTextBoxProperty, value); }
		}

		public bool TrimRuns { get; set; }

		protected abstract void SetValue(C1TextRange range, T value);

		protected abstract T GetValue(C1TextRange range);

		protected abstract T CheckedValue { get; }

		protected abstract T UnCheckedValue { get; }

		public void Update()
		{
			IsChecked = RichTextBox != null && EqualityComparer<T>.Default.Equals(GetValue(RichTextBox.Selection), CheckedValue);
		}

		protected override void OnClick()
		{
			base.OnClick();
			if (RichTextBox == null) return;
			var range = RichTextBox.Selection;
			if (TrimRuns) range.TrimRuns();
			using (new DocumentHistoryGroup(RichTextBox.DocumentHistory))
				foreach (var editRange in range.EditRanges)
					SetValue(editRange, IsChecked == true ? CheckedValue : UnCheckedValue);
			RichTextBox.Focus();
		}
	}
}
