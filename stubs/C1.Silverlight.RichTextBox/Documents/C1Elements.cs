// Stand-in for ComponentOne's rich-text document model: the element kinds.
using System;
using System.Windows;
using System.Windows.Media.Imaging;

namespace C1.Silverlight.RichTextBox.Documents
{
	/// <summary>The root of a document: its children are blocks.</summary>
	public class C1Document : C1TextElement
	{
		internal event EventHandler Changed;

		internal void OnChanged()
		{
			if (Changed != null) Changed(this, EventArgs.Empty);
		}
	}

	public abstract class C1Block : C1TextElement
	{
	}

	public class C1Paragraph : C1Block
	{
		/// <summary>Set when the paragraph is an item of a list with this marker.</summary>
		public TextMarkerStyle? ListMarkerStyle { get; set; }
	}

	public class C1Table : C1Block
	{
	}

	public class C1TableRow : C1TextElement
	{
	}

	public class C1TableCell : C1TextElement
	{
		public C1TableCell()
		{
			ColumnSpan = 1;
		}

		public int ColumnSpan { get; set; }
	}

	public abstract class C1Inline : C1TextElement
	{
		/// <summary>Takes the element out of the document.</summary>
		public void Remove()
		{
			var parent = Parent;
			if (parent == null) return;
			parent.Children.Remove(this);
			parent.NotifyChanged();
		}
	}

	public class C1Run : C1Inline
	{
		string text = string.Empty;

		public string Text
		{
			get { return text; }
			set { text = value ?? string.Empty; NotifyChanged(); }
		}

		internal override int ContentLength => text.Length;
	}

	public class C1Span : C1Inline
	{
		public C1Span()
		{
			IsEditable = true;
		}

		public C1TextElementCollection Inlines => Children;

		/// <summary>False keeps the user from typing inside the span.</summary>
		public bool IsEditable { get; set; }
	}

	public class C1Hyperlink : C1Span
	{
		public Uri NavigateUri { get; set; }

		public string TargetName { get; set; }
	}

	/// <summary>An element shown inside the text: a control, or an image drawn with ContentTemplate.</summary>
	public class C1InlineUIContainer : C1Inline
	{
		public object Content { get; set; }

		public DataTemplate ContentTemplate { get; set; }
	}

	public enum C1TextAlignment
	{
		Left,
		Center,
		Right,
		Justify
	}

	public enum C1VerticalAlignment
	{
		Baseline,
		Subscript,
		Superscript
	}

	public class C1TextDecorationCollection
	{
		public C1TextDecorationCollection(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}

	public static class C1TextDecorations
	{
		public static C1TextDecorationCollection Underline { get; } = new C1TextDecorationCollection("underline");
	}
}
