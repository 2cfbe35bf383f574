// Stand-in for ComponentOne's C1TextPointer: a position in the document, given as an element and an offset in it
// (a character index in a run, a child index in any other element).
using System;
using System.Linq;
using System.Windows.Documents;

namespace C1.Silverlight.RichTextBox.Documents
{
	public class C1TextPointer : IComparable<C1TextPointer>
	{
		public C1TextPointer(C1TextElement element, int offset)
		{
			Element = element;
			Offset = Math.Max(0, Math.Min(offset, element.ContentLength));
			LogicalDirection = LogicalDirection.Forward;
		}

		public C1TextElement Element { get; private set; }

		public int Offset { get; private set; }

		public LogicalDirection LogicalDirection { get; set; }

		/// <summary>The nearest position where a caret can stand: inside a paragraph (or span, or run).</summary>
		public C1TextPointer ClosestCaret
		{
			get
			{
				if (Element is C1Inline || Element is C1Paragraph) return this;
				if (Element.Children.Count == 0)
				{
					var paragraph = new C1Paragraph();
					Element.Children.Add(paragraph);
					return new C1TextPointer(paragraph, 0);
				}
				var child = Element.Children[Math.Min(Offset, Element.Children.Count - 1)];
				return new C1TextPointer(child, Offset < Element.Children.Count ? 0 : child.ContentLength).ClosestCaret;
			}
		}

		/// <summary>Puts the inline at this position (splitting a run); outside a paragraph a new paragraph holds it.</summary>
		public void InsertInline(C1Inline inline)
		{
			var at = ClosestCaret.Split();
			at.Element.Children.Insert(at.Offset, inline);
			inline.NotifyChanged();
		}

		/// <summary>This position as a child index of a container, splitting the run it is inside.</summary>
		internal C1TextPointer Split()
		{
			var run = Element as C1Run;
			if (run == null) return this;
			var parent = run.Parent;
			int index = parent.Children.IndexOf(run);
			if (Offset <= 0) return new C1TextPointer(parent, index);
			if (Offset >= run.Text.Length) return new C1TextPointer(parent, index + 1);
			var tail = (C1Run)run.CloneEmpty();
			tail.Text = run.Text.Substring(Offset);
			run.Text = run.Text.Substring(0, Offset);
			parent.Children.Insert(index + 1, tail);
			return new C1TextPointer(parent, index + 1);
		}

		/// <summary>The position as a count of symbols from the document start (see C1TextRange.Size).</summary>
		internal int Absolute
		{
			get
			{
				int position = Element is C1Run ? Offset : C1TextRange.Size(Element.Children.Take(Offset)) + (Element.IsRoot ? 0 : 1);
				for (var e = Element; e.Parent != null; e = e.Parent)
					position += C1TextRange.Size(e.Parent.Children.Take(e.Parent.Children.IndexOf(e))) + (e.Parent.IsRoot ? 0 : 1);
				return position;
			}
		}

		public int CompareTo(C1TextPointer other) => Absolute.CompareTo(other.Absolute);

		public static bool operator <(C1TextPointer a, C1TextPointer b) => a.CompareTo(b) < 0;
		public static bool operator >(C1TextPointer a, C1TextPointer b) => a.CompareTo(b) > 0;
		public static bool operator <=(C1TextPointer a, C1TextPointer b) => a.CompareTo(b) <= 0;
		public static bool operator >=(C1TextPointer a, C1TextPointer b) => a.CompareTo(b) >= 0;
	}
}
