// Stand-in part of ComponentOne's rich text box: shows the C1 document as a WPF FlowDocument and reads the
// FlowDocument back after the user edited it. Each WPF element is tagged with the model element it shows.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using C1.Silverlight.RichTextBox.Documents;

namespace C1.Silverlight.RichTextBox
{
	internal sealed class FlowRenderer
	{
		readonly Dictionary<C1TextElement, TextElement> shown = new Dictionary<C1TextElement, TextElement>();
		readonly List<ContentPresenter> presenters = new List<ContentPresenter>();

		public TextElement Shown(C1TextElement element)
		{
			TextElement result;
			return shown.TryGetValue(element, out result) ? result : null;
		}

		public FlowDocument Render(C1Document document)
		{
			// An embedded control can have one parent only: the previous view lets go of it first.
			foreach (var presenter in presenters) presenter.Content = null;
			presenters.Clear();
			shown.Clear();
			var flow = new FlowDocument();
			foreach (var block in document.Children) flow.Blocks.Add(Block(block));
			return flow;
		}

		Block Block(C1TextElement element)
		{
			Block block;
			var table = element as C1Table;
			if (table != null)
			{
				var wpfTable = new Table();
				var group = new TableRowGroup();
				foreach (var row in table.Children)
				{
					var wpfRow = new TableRow { Tag = row };
					foreach (C1TableCell cell in row.Children)
					{
						var wpfCell = new TableCell { ColumnSpan = cell.ColumnSpan, Tag = cell, BorderBrush = Brushes.Gray, BorderThickness = new Thickness(0.5) };
						foreach (var child in cell.Children) wpfCell.Blocks.Add(Block(child));
						shown[cell] = wpfCell;
						wpfRow.Cells.Add(wpfCell);
					}
					shown[row] = wpfRow;
					group.Rows.Add(wpfRow);
				}
				wpfTable.RowGroups.Add(group);
				block = wpfTable;
			}
			else
			{
				var paragraph = new Paragraph();
				foreach (var child in element.Children) paragraph.Inlines.Add(Inline(child));
				var c1Paragraph = element as C1Paragraph;
				if (c1Paragraph != null && c1Paragraph.ListMarkerStyle.HasValue)
				{
					paragraph.Tag = element;
					shown[element] = paragraph;
					block = new List(new ListItem(paragraph)) { MarkerStyle = c1Paragraph.ListMarkerStyle.Value };
					Format(paragraph, element.Style);
					return block;
				}
				block = paragraph;
			}
			block.Tag = element;
			shown[element] = block;
			Format(block, element.Style);
			return block;
		}

		Inline Inline(C1TextElement element)
		{
			Inline inline;
			var run = element as C1Run;
			var container = element as C1InlineUIContainer;
			if (run != null) inline = new Run(run.Text);
			else if (container != null)
			{
				var presenter = new ContentPresenter { Content = container.Content, ContentTemplate = container.ContentTemplate };
				presenters.Add(presenter);
				inline = new InlineUIContainer(presenter);
			}
			else
			{
				var link = element as C1Hyperlink;
				var span = link != null ? new Hyperlink { NavigateUri = link.NavigateUri, TargetName = link.TargetName } : new Span();
				foreach (var child in element.Children) span.Inlines.Add(Inline(child));
				inline = span;
			}
			inline.Tag = element;
			shown[element] = inline;
			Format(inline, element.Style);
			return inline;
		}

		static void Format(TextElement target, C1TextElementStyle style)
		{
			object value;
			if (style.TryGetValue(C1StyleProperty.Background, out value)) target.Background = value as Brush;
			var inline = target as Inline;
			if (inline != null)
			{
				// Any decoration value, whatever it holds, is shown as an underline, whereas
				// C1RichTextBox draws the decoration the style names.
				if (style.TryGetValue(C1StyleProperty.TextDecorations, out value) && value != null) inline.TextDecorations = TextDecorations.Underline;
				if (style.TryGetValue(C1StyleProperty.VerticalAlignment, out value) && value is C1VerticalAlignment)
					inline.BaselineAlignment = (C1VerticalAlignment)value == C1VerticalAlignment.Subscript ? BaselineAlignment.Subscript
						: (C1VerticalAlignment)value == C1VerticalAlignment.Superscript ? BaselineAlignment.Superscript : BaselineAlignment.Baseline;
			}
			var block = target as Block;
			if (block != null)
			{
				if (style.TryGetValue(C1StyleProperty.TextAlignment, out value) && value is C1TextAlignment)
					block.TextAlignment = (TextAlignment)System.Enum.Parse(typeof(TextAlignment), value.ToString());
				if (style.TryGetValue(C1StyleProperty.Margin, out value) && value is Thickness) block.Margin = (Thickness)value;
				if (style.TryGetValue(C1StyleProperty.Padding, out value) && value is Thickness) block.Padding = (Thickness)value;
			}
		}

		/// <summary>The model of what the FlowDocument now shows (edited text goes into the runs it was typed in).</summary>
		public C1Document Read(FlowDocument flow)
		{
			var document = new C1Document();
			foreach (var block in flow.Blocks) ReadBlock(block, document);
			return document;
		}

		static void ReadBlock(Block block, C1TextElement parent)
		{
			var list = block as List;
			if (list != null)
			{
				foreach (var item in list.ListItems)
					foreach (var inner in item.Blocks)
					{
						int before = parent.Children.Count;
						ReadBlock(inner, parent);
						foreach (C1Paragraph p in parent.Children.Skip(before).OfType<C1Paragraph>()) p.ListMarkerStyle = list.MarkerStyle;
					}
				return;
			}
			var table = block as Table;
			if (table != null)
			{
				var c1Table = Copy<C1Table>(block.Tag);
				foreach (var row in table.RowGroups.SelectMany(g => g.Rows))
				{
					var c1Row = Copy<C1TableRow>(row.Tag);
					foreach (var cell in row.Cells)
					{
						var c1Cell = Copy<C1TableCell>(cell.Tag);
						c1Cell.ColumnSpan = cell.ColumnSpan;
						foreach (var inner in cell.Blocks) ReadBlock(inner, c1Cell);
						c1Row.Children.Add(c1Cell);
					}
					c1Table.Children.Add(c1Row);
				}
				parent.Children.Add(c1Table);
				return;
			}
			var paragraph = block as Paragraph;
			if (paragraph == null) return;
			var c1Paragraph = Copy<C1Paragraph>(block.Tag);
			foreach (var inline in paragraph.Inlines) ReadInline(inline, c1Paragraph);
			parent.Children.Add(c1Paragraph);
		}

		static void ReadInline(Inline inline, C1TextElement parent)
		{
			var run = inline as Run;
			if (run != null)
			{
				var c1Run = Copy<C1Run>(inline.Tag);
				c1Run.Text = run.Text;
				// Only a background set on the run is read back; other formatting that WPF's
				// editing commands set on a run, such as bold or italic, is lost, whereas
				// C1RichTextBox keeps formatting applied while editing.
				if (run.ReadLocalValue(TextElement.BackgroundProperty) is Brush) c1Run.Style[C1StyleProperty.Background] = run.Background;
				parent.Children.Add(c1Run);
				return;
			}
			var container = inline as InlineUIContainer;
			if (container != null)
			{
				if (inline.Tag is C1InlineUIContainer) parent.Children.Add((C1InlineUIContainer)inline.Tag);
				return;
			}
			var span = inline as Span;
			if (span == null) return;
			var c1Span = span is Hyperlink ? Copy<C1Hyperlink>(inline.Tag) : Copy<C1Span>(inline.Tag);
			var link = c1Span as C1Hyperlink;
			if (link != null)
			{
				link.NavigateUri = ((Hyperlink)span).NavigateUri;
				link.TargetName = ((Hyperlink)span).TargetName;
			}
			foreach (var child in span.Inlines) ReadInline(child, c1Span);
			parent.Children.Add(c1Span);
		}

		/// <summary>A new element like the one the WPF element showed (same kind and style), or a plain one.</summary>
		static T Copy<T>(object shownElement) where T : C1TextElement, new()
		{
			var element = shownElement as C1TextElement;
			return element is T ? (T)element.CloneEmpty() : new T();
		}
	}
}
