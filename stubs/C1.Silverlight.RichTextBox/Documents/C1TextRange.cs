// Stand-in for ComponentOne's C1TextRange: the content between two positions, with the editing and formatting
// operations the toolbar and editors call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;

namespace C1.Silverlight.RichTextBox.Documents
{
	public class C1TextRange
	{
		public C1TextRange(C1TextPointer start, C1TextPointer end)
		{
			if (start > end) { var t = start; start = end; end = t; }
			Start = start;
			End = end;
		}

		public C1TextPointer Start { get; private set; }

		public C1TextPointer End { get; private set; }

		/// <summary>Symbols an element takes: a run its characters, any other element one at each edge plus its children.</summary>
		internal static int Size(C1TextElement e) => e is C1Run ? ((C1Run)e).Text.Length : 2 + Size(e.Children);

		internal static int Size(IEnumerable<C1TextElement> elements) => elements.Sum(e => Size(e));

		/// <summary>The leaves (runs and embedded elements) inside the range, with run parts cut off at its ends.</summary>
		IList<C1Inline> Leaves(bool split)
		{
			if (split)
			{
				var end = End.Split();
				var startRun = Start.Element as C1Run;
				bool inserts = startRun != null && Start.Offset > 0 && Start.Offset < startRun.Text.Length;
				int startIndex = startRun != null && startRun.Parent != null ? startRun.Parent.Children.IndexOf(startRun) : -1;
				var start = Start.Split();
				// A run cut at the start adds an element before the end when both are in one container.
				if (inserts && end.Element == start.Element && end.Offset > startIndex)
					end = new C1TextPointer(end.Element, end.Offset + 1);
				Start = start;
				End = end;
			}
			int from = Start.Absolute, to = End.Absolute;
			var leaves = new List<C1Inline>();
			Collect(Root(Start.Element), 0, from, to, split, leaves);
			return leaves;
		}

		static C1TextElement Root(C1TextElement e)
		{
			while (e.Parent != null) e = e.Parent;
			return e;
		}

		/// <summary>Adds the leaves inside [from, to] (whole ones when split, else any that overlap or hold a caret there).</summary>
		static int Collect(C1TextElement e, int position, int from, int to, bool whole, List<C1Inline> leaves)
		{
			int start = position, size = e.IsRoot ? Size(e.Children) : Size(e);
			if (e is C1Run || e is C1InlineUIContainer)
			{
				bool inside = whole
					? start >= from && start + size <= to && from < to
					: (start < to && start + size > from) || (from == to && start <= from && from <= start + size && e is C1Run);
				if (inside) leaves.Add((C1Inline)e);
				return start + size;
			}
			int p = start + (e.IsRoot ? 0 : 1);
			foreach (var child in e.Children.ToList())
				p = Collect(child, p, from, to, whole, leaves);
			return start + size;
		}

		public string Text
		{
			get
			{
				var text = new StringBuilder();
				C1TextElement block = null;
				foreach (var leaf in Leaves(false))
				{
					var run = leaf as C1Run;
					if (run == null) continue;
					var leafBlock = BlockOf(run);
					if (block != null && leafBlock != block) text.Append("\r\n");
					block = leafBlock;
					int s = run == Start.Element ? Start.Offset : 0, e = run == End.Element ? End.Offset : run.Text.Length;
					text.Append(run.Text.Substring(s, Math.Max(0, e - s)));
				}
				if (Start.Element == End.Element && Start.Element is C1Run)
					return ((C1Run)Start.Element).Text.Substring(Start.Offset, End.Offset - Start.Offset);
				return text.ToString();
			}
			set
			{
				Delete();
				var run = new C1Run { Text = value };
				Start.InsertInline(run);
				End = new C1TextPointer(run, run.Text.Length);
				Start = new C1TextPointer(run, 0);
			}
		}

		static C1TextElement BlockOf(C1TextElement e)
		{
			while (e != null && !(e is C1Block) && !(e is C1TableCell) && !e.IsRoot) e = e.Parent;
			return e;
		}

		/// <summary>Removes the content of the range; blocks left empty inside it go too.</summary>
		public void Delete()
		{
			var leaves = Leaves(true);
			var startBlock = BlockOf(Start.Element);
			foreach (var leaf in leaves)
			{
				var parent = leaf.Parent;
				parent.Children.Remove(leaf);
				for (var p = parent; p != null && p != startBlock && !p.IsRoot && p.Children.Count == 0; )
				{
					var up = p.Parent;
					up.Children.Remove(p);
					p = up;
				}
			}
			End = Start;
			Start.Element.NotifyChanged();
		}

		/// <summary>
		/// Always a list of just this range. In ComponentOne's library, a range that selects table
		/// cells can return one range for each cell it edits.
		/// </summary>
		public IEnumerable<C1TextRange> EditRanges => new[] { this };

		/// <summary>Cuts the range's ends out of runs, so the range covers whole runs.</summary>
		public void TrimRuns()
		{
			Leaves(true);
		}

		public void MakeHyperlink(Uri uri)
		{
			foreach (var group in Leaves(true).GroupBy(l => l.Parent).ToList())
			{
				var parent = group.Key;
				var link = new C1Hyperlink { NavigateUri = uri };
				parent.Children.Insert(parent.Children.IndexOf(group.First()), link);
				foreach (var leaf in group) link.Children.Add(leaf);
			}
			Start.Element.NotifyChanged();
		}

		public void RemoveHyperlinks()
		{
			var links = Leaves(false).Select(l => Ancestor<C1Hyperlink>(l)).Where(l => l != null).Distinct().ToList();
			foreach (var link in links)
			{
				var parent = link.Parent;
				int index = parent.Children.IndexOf(link);
				foreach (var child in link.Children.ToList())
					parent.Children.Insert(index++, child);
				parent.Children.Remove(link);
			}
			if (links.Count > 0) Start.Element.NotifyChanged();
		}

		static T Ancestor<T>(C1TextElement e) where T : C1TextElement
		{
			for (; e != null; e = e.Parent)
				if (e is T) return (T)e;
			return null;
		}

		public IEnumerable<C1TableCell> Cells
		{
			get
			{
				var cells = Leaves(false).Select(l => Ancestor<C1TableCell>(l)).Concat(new[] { Ancestor<C1TableCell>(Start.Element), Ancestor<C1TableCell>(End.Element) });
				return cells.Where(c => c != null).Distinct().ToList();
			}
		}

		public bool CanMergeCells()
		{
			var cells = Cells.ToList();
			return cells.Count > 1 && cells.All(c => c.Parent == cells[0].Parent);
		}

		/// <summary>Joins the range's cells of one row into the first of them; returns it, or null when they can't be joined.</summary>
		public C1TableCell MergeCells()
		{
			if (!CanMergeCells()) return null;
			var cells = Cells.OrderBy(c => c.Parent.Children.IndexOf(c)).ToList();
			var first = cells[0];
			foreach (var cell in cells.Skip(1))
			{
				first.ColumnSpan += cell.ColumnSpan;
				foreach (var child in cell.Children.ToList()) first.Children.Add(child);
				cell.Parent.Children.Remove(cell);
			}
			first.NotifyChanged();
			return first;
		}

		public bool CanInsertColumnsOrRows() => Cells.Any();

		/// <summary>Adds, below the last row of the range, as many rows as the range spans, each with the row's cells.</summary>
		public void InsertRowsBelow()
		{
			var rows = Cells.Select(c => (C1TableRow)c.Parent).Distinct().ToList();
			if (rows.Count == 0) return;
			var table = rows[0].Parent;
			var last = rows.OrderBy(r => table.Children.IndexOf(r)).Last();
			int at = table.Children.IndexOf(last) + 1;
			foreach (var row in rows)
			{
				var newRow = new C1TableRow();
				foreach (C1TableCell cell in row.Children)
				{
					var newCell = new C1TableCell { ColumnSpan = cell.ColumnSpan };
					newCell.Children.Add(new C1Paragraph());
					newRow.Children.Add(newCell);
				}
				table.Children.Insert(at++, newRow);
			}
			table.NotifyChanged();
		}

		IList<C1TextElement> Blocks()
		{
			var blocks = Leaves(false).Select(l => BlockOf(l)).Concat(new[] { BlockOf(Start.Element) });
			return blocks.Where(b => b != null && !b.IsRoot).Distinct().ToList();
		}

		object InlineValue(C1StyleProperty property)
		{
			var values = Leaves(false).Select(l => StyleOf(l, property)).Distinct().ToList();
			return values.Count == 1 ? values[0] : null;
		}

		static object StyleOf(C1TextElement e, C1StyleProperty property)
		{
			for (; e != null; e = e.Parent)
			{
				object value;
				if (e.Style.TryGetValue(property, out value)) return value;
			}
			return null;
		}

		void SetInline(C1StyleProperty property, object value)
		{
			foreach (var leaf in Leaves(true))
			{
				if (value == null) leaf.Style.Remove(property);
				else leaf.Style[property] = value;
			}
			Start.Element.NotifyChanged();
		}

		object BlockValue(C1StyleProperty property)
		{
			var values = Blocks().Select(b => StyleOf(b, property)).Distinct().ToList();
			return values.Count == 1 ? values[0] : null;
		}

		void SetBlock(C1StyleProperty property, object value)
		{
			foreach (var block in Blocks())
			{
				if (value == null) block.Style.Remove(property);
				else block.Style[property] = value;
			}
			Start.Element.NotifyChanged();
		}

		public Brush InlineBackground
		{
			get { return InlineValue(C1StyleProperty.Background) as Brush; }
			set { SetInline(C1StyleProperty.Background, value); }
		}

		public Brush BlockBackground
		{
			get { return BlockValue(C1StyleProperty.Background) as Brush; }
			set { SetBlock(C1StyleProperty.Background, value); }
		}

		public C1TextDecorationCollection TextDecorations
		{
			get { return InlineValue(C1StyleProperty.TextDecorations) as C1TextDecorationCollection; }
			set { SetInline(C1StyleProperty.TextDecorations, value); }
		}

		public C1VerticalAlignment? InlineAlignment
		{
			get { return InlineValue(C1StyleProperty.VerticalAlignment) as C1VerticalAlignment?; }
			set { SetInline(C1StyleProperty.VerticalAlignment, value); }
		}

		public C1TextAlignment? TextAlignment
		{
			get { return BlockValue(C1StyleProperty.TextAlignment) as C1TextAlignment?; }
			set { SetBlock(C1StyleProperty.TextAlignment, value); }
		}

		public Thickness Margin
		{
			get { return BlockValue(C1StyleProperty.Margin) as Thickness? ?? new Thickness(); }
			set { SetBlock(C1StyleProperty.Margin, value); }
		}

		public Thickness Padding
		{
			get { return BlockValue(C1StyleProperty.Padding) as Thickness? ?? new Thickness(); }
			set { SetBlock(C1StyleProperty.Padding, value); }
		}

		/// <summary>The list marker of the range's paragraphs (null when they differ or are no list items).</summary>
		public TextMarkerStyle? ListMarkerStyle
		{
			get
			{
				var styles = Blocks().OfType<C1Paragraph>().Select(p => p.ListMarkerStyle).Distinct().ToList();
				return styles.Count == 1 ? styles[0] : null;
			}
			set
			{
				foreach (var paragraph in Blocks().OfType<C1Paragraph>()) paragraph.ListMarkerStyle = value;
				Start.Element.NotifyChanged();
			}
		}
	}
}
