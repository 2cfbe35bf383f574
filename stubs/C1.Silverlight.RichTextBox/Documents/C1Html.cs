// Stand-in for ComponentOne's HTML node model and HTML filter: the document is written to and read from HTML, and
// the filter's events let the host convert nodes and elements itself.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace C1.Silverlight.RichTextBox.Documents
{
	public abstract class C1HtmlNode
	{
		internal abstract void Write(StringBuilder html);
	}

	public class C1HtmlText : C1HtmlNode
	{
		public C1HtmlText(string text)
		{
			Text = text;
		}

		public string Text { get; private set; }

		internal override void Write(StringBuilder html) => html.Append(System.Net.WebUtility.HtmlEncode(Text));
	}

	public class C1HtmlElement : C1HtmlNode
	{
		static readonly string[] empty = { "input", "br", "img" };

		public C1HtmlElement(string name)
		{
			Name = name;
			Attributes = new Dictionary<string, string>();
			Children = new List<C1HtmlNode>();
		}

		public string Name { get; private set; }

		public Dictionary<string, string> Attributes { get; private set; }

		public List<C1HtmlNode> Children { get; private set; }

		public void Add(C1HtmlNode node) => Children.Add(node);

		public void Remove(C1HtmlNode node) => Children.Remove(node);

		internal override void Write(StringBuilder html)
		{
			html.Append('<').Append(Name);
			foreach (var attribute in Attributes)
				html.Append(' ').Append(attribute.Key).Append("=\"").Append(System.Net.WebUtility.HtmlEncode(attribute.Value)).Append('"');
			if (Children.Count == 0 && empty.Contains(Name)) { html.Append(" />"); return; }
			html.Append('>');
			foreach (var child in Children) child.Write(html);
			html.Append("</").Append(Name).Append('>');
		}
	}

	/// <summary>Raised for each HTML node read; a handler that sets Handled has put its own elements into Parent.</summary>
	public class ConvertingHtmlNodeEventArgs : EventArgs
	{
		public C1HtmlNode HtmlNode { get; internal set; }
		public C1TextElement Parent { get; internal set; }
		public bool Handled { get; set; }
	}

	/// <summary>Raised for each element written; a handler that sets Handled has put its own nodes into Parent.</summary>
	public class ConvertingTextElementEventArgs : EventArgs
	{
		public C1TextElement TextElement { get; internal set; }
		public C1HtmlElement Parent { get; internal set; }
		public bool Handled { get; set; }
	}

	/// <summary>Raised after an element was written, with the nodes written for it.</summary>
	public class ConvertedTextElementEventArgs : EventArgs
	{
		public C1TextElement TextElement { get; internal set; }
		public IEnumerable<C1HtmlNode> HtmlNodes { get; internal set; }
	}

	public class HtmlFilter
	{
		public event EventHandler<ConvertingHtmlNodeEventArgs> ConvertingHtmlNode;
		public event EventHandler<ConvertingTextElementEventArgs> ConvertingTextElement;
		public event EventHandler<ConvertedTextElementEventArgs> ConvertedTextElement;

		internal bool OnConvertingHtmlNode(C1HtmlNode node, C1TextElement parent)
		{
			var args = new ConvertingHtmlNodeEventArgs { HtmlNode = node, Parent = parent };
			if (ConvertingHtmlNode != null) ConvertingHtmlNode(this, args);
			return args.Handled;
		}

		internal bool OnConvertingTextElement(C1TextElement element, C1HtmlElement parent)
		{
			var args = new ConvertingTextElementEventArgs { TextElement = element, Parent = parent };
			if (ConvertingTextElement != null) ConvertingTextElement(this, args);
			return args.Handled;
		}

		internal void OnConvertedTextElement(C1TextElement element, IEnumerable<C1HtmlNode> nodes)
		{
			if (ConvertedTextElement != null) ConvertedTextElement(this, new ConvertedTextElementEventArgs { TextElement = element, HtmlNodes = nodes });
		}
	}
}
