// Stand-in for ComponentOne's C1ThicknessTool (toolbar assembly): a drop-down that shows the selection's thickness
// (left, top, right, bottom) and sets the one typed.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using C1.Silverlight.RichTextBox.Documents;
using C1.Silverlight.Toolbar;

namespace C1.Silverlight.RichTextBox
{
	public abstract class C1ThicknessTool : C1ToolbarDropDown
	{
		public static readonly DependencyProperty RichTextBoxProperty = C1RichTextTool.RegisterProperty(typeof(C1ThicknessTool));

		readonly TextBox value = new TextBox { Width = 120 };

		protected C1ThicknessTool()
		{
			C1RichTextTool.Initialize(this, RichTextBoxProperty);
			var apply = new Button { Content = "OK", Margin = new Thickness(2) };
			apply.Click += (s, e) => Apply();
			var panel = new StackPanel { Orientation = Orientation.Horizontal };
			panel.Children.Add(value);
			panel.Children.Add(apply);
			Content = panel;
		}

		public C1RichTextBox RichTextBox
		{
			get { return (C1RichTextBox)GetValue(RichTextBoxProperty); }
			set { SetValue(RichTextBoxProperty, value); }
		}

		protected abstract Thickness GetValue(C1TextRange range);

		protected abstract void SetValue(C1TextRange range, Thickness value);

		protected override void OnMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e)
		{
			if (!IsDropDownOpen && RichTextBox != null)
				value.Text = new ThicknessConverter().ConvertToInvariantString(GetValue(RichTextBox.Selection));
			base.OnMouseLeftButtonUp(e);
		}

		void Apply()
		{
			IsDropDownOpen = false;
			if (RichTextBox == null) return;
			Thickness thickness;
			try { thickness = (Thickness)new ThicknessConverter().ConvertFromString(null, CultureInfo.InvariantCulture, value.Text); }
			catch (System.FormatException) { return; }
			using (new DocumentHistoryGroup(RichTextBox.DocumentHistory))
				foreach (var range in RichTextBox.Selection.EditRanges)
					SetValue(range, thickness);
			RichTextBox.Focus();
		}
	}
}
