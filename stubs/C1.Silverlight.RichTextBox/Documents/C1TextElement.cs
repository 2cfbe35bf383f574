// Stand-in for ComponentOne's rich-text document model (C1.Silverlight.RichTextBox.Documents): a tree of blocks
// (paragraphs, tables) and inlines (runs, spans, hyperlinks, embedded elements), each with a style dictionary.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace C1.Silverlight.RichTextBox.Documents
{
	public enum C1StyleProperty
	{
		Background,
		TextDecorations,
		TextAlignment,
		VerticalAlignment,
		Margin,
		Padding
	}

	/// <summary>The formatting set on one element.</summary>
	public class C1TextElementStyle : Dictionary<C1StyleProperty, object>
	{
	}

	public abstract class C1TextElement
	{
		double? fontSize;

		protected C1TextElement()
		{
			Children = new C1TextElementCollection(this);
			Style = new C1TextElementStyle();
			LineHeight = 1.0;
		}

		public C1TextElementCollection Children { get; private set; }

		public C1TextElement Parent { get; internal set; }

		public bool IsRoot => Parent == null;

		public C1TextElementStyle Style { get; private set; }

		public double FontSize
		{
			get { return fontSize ?? (Parent != null ? Parent.FontSize : 12); }
			set { fontSize = value; }
		}

		/// <summary>Line height as a multiple of the font size.</summary>
		public double LineHeight { get; set; }

		public Cursor Cursor { get; set; }

		public C1TextElement PreviousSibling => Parent == null ? null : Parent.Children.IndexOf(this) > 0 ? Parent.Children[Parent.Children.IndexOf(this) - 1] : null;

		public C1TextElement NextSibling => Parent == null ? null : Parent.Children.IndexOf(this) < Parent.Children.Count - 1 ? Parent.Children[Parent.Children.IndexOf(this) + 1] : null;

		/// <summary>The range from the start to the end of this element's content.</summary>
		public C1TextRange ContentRange => new C1TextRange(new C1TextPointer(this, 0), new C1TextPointer(this, ContentLength));

		internal virtual int ContentLength => Children.Count;

		internal C1Document Document
		{
			get
			{
				var e = this;
				while (e.Parent != null) e = e.Parent;
				return e as C1Document;
			}
		}

		/// <summary>A shallow copy (same type and style, no children) used when an element is split.</summary>
		internal C1TextElement CloneEmpty()
		{
			var copy = (C1TextElement)MemberwiseClone();
			copy.Parent = null;
			copy.Children = new C1TextElementCollection(copy);
			copy.Style = new C1TextElementStyle();
			foreach (var pair in Style) copy.Style[pair.Key] = pair.Value;
			return copy;
		}

		/// <summary>Tells the box showing the document that this element changed.</summary>
		protected internal void NotifyChanged()
		{
			var document = Document;
			if (document != null) document.OnChanged();
		}
	}

	/// <summary>The children of an element; adding a child sets its Parent.</summary>
	public class C1TextElementCollection : Collection<C1TextElement>
	{
		readonly C1TextElement owner;

		internal C1TextElementCollection(C1TextElement owner)
		{
			this.owner = owner;
		}

		protected override void InsertItem(int index, C1TextElement item)
		{
			if (item.Parent != null) item.Parent.Children.Remove(item);
			item.Parent = owner;
			base.InsertItem(index, item);
		}

		protected override void RemoveItem(int index)
		{
			this[index].Parent = null;
			base.RemoveItem(index);
		}

		protected override void SetItem(int index, C1TextElement item)
		{
			this[index].Parent = null;
			item.Parent = owner;
			base.SetItem(index, item);
		}

		protected override void ClearItems()
		{
			foreach (var item in this) item.Parent = null;
			base.ClearItems();
		}
	}
}
