// Stand-in for ComponentOne's C1ColorTool (toolbar assembly): a drop-down of colors; the one picked is set on the
// selection (the first swatch clears the color).
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using C1.Silverlight.RichTextBox.Documents;
using C1.Silverlight.Toolbar;

namespace C1.Silverlight.RichTextBox
{
	public abstract class C1ColorTool : C1ToolbarDropDown
	{
		public static readonly DependencyProperty RichTextBoxProperty = C1RichTextTool.RegisterProperty(typeof(C1ColorTool));

		static readonly Color[] colors = { Colors.Transparent, Colors.Yellow, Colors.LightGreen, Colors.LightBlue, Colors.Pink, Colors.LightGray, Colors.Orange, Colors.Red };

		protected C1ColorTool()
		{
			C1RichTextTool.Initialize(this, RichTextBoxProperty);
			var swatches = new WrapPanel { Width = 120 };
			foreach (var color in colors)
			{
				var brush = color == Colors.Transparent ? null : new SolidColorBrush(color);
				var swatch = new Button { Width = 24, Height = 24, Margin = new Thickness(2), Background = brush ?? Brushes.White, Content = brush == null ? "×" : null };
				swatch.Click += (s, e) => Apply(brush);
				swatches.Children.Add(swatch);
			}
			Content = swatches;
		}

		public C1RichTextBox RichTextBox
		{
			get { return (C1RichTextBox)GetValue(RichTextBoxProperty); }
			set { SetValue(RichTextBoxProperty, value); }
		}

		protected abstract void SetValue(C1TextRange range, Brush brush);

		void Apply(Brush brush)
		{
			IsDropDownOpen = false;
			if (RichTextBox == null) return;
			using (new DocumentHistoryGroup(RichTextBox.DocumentHistory))
				foreach (var range in RichTextBox.Selection.EditRanges)
					SetValue(range, brush);
			RichTextBox.Focus();
		}
	}
}
