// Stand-in for ComponentOne's HTML reading and writing of the document (the tags and inline styles the model holds).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Xml.Linq;

namespace C1.Silverlight.RichTextBox.Documents
{
	internal static class HtmlConverter
	{
		public static string Write(C1Document document, HtmlFilter filter)
		{
			var root = new C1HtmlElement("body");
			foreach (var child in document.Children.ToList()) Write(child, root, filter);
			var html = new StringBuilder();
			foreach (var node in root.Children) node.Write(html);
			return html.ToString();
		}

		static void Write(C1TextElement element, C1HtmlElement parent, HtmlFilter filter)
		{
			int before = parent.Children.Count;
			if (!filter.OnConvertingTextElement(element, parent))
			{
				var run = element as C1Run;
				if (run != null)
				{
					var style = Css(run.Style);
					if (style.Length == 0) parent.Add(new C1HtmlText(run.Text));
					else
					{
						var span = new C1HtmlElement("span");
						span.Attributes["style"] = style;
						span.Add(new C1HtmlText(run.Text));
						parent.Add(span);
					}
				}
				else if (!(element is C1InlineUIContainer))
				{
					var node = new C1HtmlElement(TagOf(element));
					var css = Css(element.Style);
					if (css.Length > 0) node.Attributes["style"] = css;
					var link = element as C1Hyperlink;
					if (link != null)
					{
						if (link.NavigateUri != null) node.Attributes["href"] = link.NavigateUri.OriginalString;
						if (!string.IsNullOrEmpty(link.TargetName)) node.Attributes["target"] = link.TargetName;
					}
					var cell = element as C1TableCell;
					if (cell != null && cell.ColumnSpan > 1) node.Attributes["colspan"] = cell.ColumnSpan.ToString(CultureInfo.InvariantCulture);
					foreach (var child in element.Children.ToList()) Write(child, node, filter);
					var paragraph = element as C1Paragraph;
					if (paragraph != null && paragraph.ListMarkerStyle.HasValue)
					{
						var list = new C1HtmlElement(paragraph.ListMarkerStyle == TextMarkerStyle.Decimal ? "ol" : "ul");
						var item = new C1HtmlElement("li");
						item.Children.AddRange(node.Children);
						list.Add(item);
						node = list;
					}
					parent.Add(node);
				}
			}
			filter.OnConvertedTextElement(element, parent.Children.Skip(before).ToList());
		}

		static string TagOf(C1TextElement element) =>
			element is C1Hyperlink ? "a" : element is C1Span ? "span" : element is C1Paragraph ? "p"
			: element is C1Table ? "table" : element is C1TableRow ? "tr" : element is C1TableCell ? "td" : "div";

		static string Css(C1TextElementStyle style)
		{
			// Only background, decoration, vertical and text alignment, margin and padding become
			// CSS here; other style values are not written, whereas ComponentOne's writer also
			// outputs settings such as font and foreground.
			var css = new List<string>();
			object value;
			if (style.TryGetValue(C1StyleProperty.Background, out value) && value is SolidColorBrush)
				css.Add("background-color:" + Hex(((SolidColorBrush)value).Color));
			if (style.TryGetValue(C1StyleProperty.TextDecorations, out value) && value is C1TextDecorationCollection)
				css.Add("text-decoration:" + ((C1TextDecorationCollection)value).Name);
			if (style.TryGetValue(C1StyleProperty.VerticalAlignment, out value) && value is C1VerticalAlignment)
				css.Add("vertical-align:" + ((C1VerticalAlignment)value == C1VerticalAlignment.Subscript ? "sub" : (C1VerticalAlignment)value == C1VerticalAlignment.Superscript ? "super" : "baseline"));
			if (style.TryGetValue(C1StyleProperty.TextAlignment, out value) && value is C1TextAlignment)
				css.Add("text-align:" + value.ToString().ToLowerInvariant());
			if (style.TryGetValue(C1StyleProperty.Margin, out value) && value is Thickness)
				css.Add("margin:" + Box((Thickness)value));
			if (style.TryGetValue(C1StyleProperty.Padding, out value) && value is Thickness)
				css.Add("padding:" + Box((Thickness)value));
			return string.Join(";", css);
		}

		static string Hex(Color c) => string.Format("#{0:X2}{1:X2}{2:X2}", c.R, c.G, c.B);

		static string Box(Thickness t) => string.Format(CultureInfo.InvariantCulture, "{0}px {1}px {2}px {3}px", t.Top, t.Right, t.Bottom, t.Left);

		public static C1Document Read(string html, HtmlFilter filter)
		{
			var document = new C1Document();
			if (string.IsNullOrEmpty(html)) return document;
			XElement root;
			try
			{
				// Parsing as XML means HTML that is not well-formed XML, such as an unclosed <br>
				// or a named entity other than &nbsp;, throws and keeps only its text, whereas
				// ComponentOne's reader accepts such HTML.
				root = XElement.Parse("<body>" + html.Replace("&nbsp;", "&#160;") + "</body>", LoadOptions.PreserveWhitespace);
			}
			catch (System.Xml.XmlException)
			{
				// Not well-formed markup: its text is kept as one paragraph.
				root = new XElement("body", new XElement("p", System.Text.RegularExpressions.Regex.Replace(html, "<[^>]*>", string.Empty)));
			}
			foreach (var node in root.Nodes()) Read(ToNode(node), document, filter);
			return document;
		}

		static C1HtmlNode ToNode(XNode node)
		{
			var text = node as XText;
			if (text != null) return new C1HtmlText(text.Value);
			var element = node as XElement;
			if (element == null) return null;
			var html = new C1HtmlElement(element.Name.LocalName.ToLowerInvariant());
			foreach (var attribute in element.Attributes()) html.Attributes[attribute.Name.LocalName.ToLowerInvariant()] = attribute.Value;
			foreach (var child in element.Nodes()) { var c = ToNode(child); if (c != null) html.Add(c); }
			return html;
		}

		static void Read(C1HtmlNode node, C1TextElement parent, HtmlFilter filter)
		{
			if (node == null || filter.OnConvertingHtmlNode(node, parent)) return;
			var text = node as C1HtmlText;
			if (text != null)
			{
				if (text.Text.Trim().Length == 0 && !(parent is C1Paragraph || parent is C1Span)) return;
				InlineParent(parent).Children.Add(new C1Run { Text = text.Text });
				return;
			}
			var html = (C1HtmlElement)node;
			C1TextElement element;
			switch (html.Name)
			{
				case "p": case "div": case "h1": case "h2": case "h3": case "li": element = new C1Paragraph(); break;
				case "ol": case "ul":
					foreach (var item in html.Children)
					{
						var paragraph = new C1Paragraph { ListMarkerStyle = html.Name == "ol" ? TextMarkerStyle.Decimal : TextMarkerStyle.Disc };
						BlockParent(parent).Children.Add(paragraph);
						foreach (var child in (item as C1HtmlElement)?.Children ?? new List<C1HtmlNode> { item }) Read(child, paragraph, filter);
					}
					return;
				case "table": element = new C1Table(); break;
				case "tbody": case "thead": foreach (var child in html.Children) Read(child, parent, filter); return;
				case "tr": element = new C1TableRow(); break;
				case "td": case "th":
					int span;
					element = new C1TableCell { ColumnSpan = html.Attributes.ContainsKey("colspan") && int.TryParse(html.Attributes["colspan"], out span) ? span : 1 };
					break;
				case "a":
					Uri uri;
					element = new C1Hyperlink
					{
						NavigateUri = html.Attributes.ContainsKey("href") && Uri.TryCreate(html.Attributes["href"], UriKind.RelativeOrAbsolute, out uri) ? uri : null,
						TargetName = html.Attributes.ContainsKey("target") ? html.Attributes["target"] : null
					};
					break;
				case "br": InlineParent(parent).Children.Add(new C1Run { Text = "\n" }); return;
				// Images and inputs are dropped here, whereas ComponentOne's reader keeps images
				// in the document.
				case "input": case "img": case "script": case "style": return;
				default: element = new C1Span(); break;
			}
			if (html.Attributes.ContainsKey("style")) ReadCss(html.Attributes["style"], element.Style);
			if (element is C1Block) BlockParent(parent).Children.Add(element);
			else if (element is C1TableRow || element is C1TableCell) parent.Children.Add(element);
			else InlineParent(parent).Children.Add(element);
			foreach (var child in html.Children) Read(child, element, filter);
		}

		/// <summary>Where a block goes: blocks sit in the document or a table cell.</summary>
		static C1TextElement BlockParent(C1TextElement parent)
		{
			while (!(parent is C1Document) && !(parent is C1TableCell) && parent.Parent != null) parent = parent.Parent;
			return parent;
		}

		/// <summary>Where an inline goes: into the paragraph or span at hand, or a new paragraph.</summary>
		static C1TextElement InlineParent(C1TextElement parent)
		{
			if (parent is C1Paragraph || parent is C1Span) return parent;
			var last = parent.Children.LastOrDefault() as C1Paragraph;
			if (last == null) parent.Children.Add(last = new C1Paragraph());
			return last;
		}

		static void ReadCss(string css, C1TextElementStyle style)
		{
			foreach (var declaration in css.Split(';'))
			{
				var parts = declaration.Split(new[] { ':' }, 2);
				if (parts.Length != 2) continue;
				string name = parts[0].Trim().ToLowerInvariant(), value = parts[1].Trim().ToLowerInvariant();
				try
				{
					switch (name)
					{
						case "background-color": style[C1StyleProperty.Background] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(value)); break;
						case "text-decoration": if (value.Contains("underline")) style[C1StyleProperty.TextDecorations] = C1TextDecorations.Underline; break;
						case "vertical-align": style[C1StyleProperty.VerticalAlignment] = value == "sub" ? C1VerticalAlignment.Subscript : value == "super" ? C1VerticalAlignment.Superscript : C1VerticalAlignment.Baseline; break;
						case "text-align": C1TextAlignment alignment; if (Enum.TryParse(value, true, out alignment)) style[C1StyleProperty.TextAlignment] = alignment; break;
						case "margin": style[C1StyleProperty.Margin] = ReadBox(value); break;
						case "padding": style[C1StyleProperty.Padding] = ReadBox(value); break;
					}
				}
				catch (FormatException) { }
			}
		}

		static Thickness ReadBox(string value)
		{
			var n = value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(v => double.Parse(v.Replace("px", string.Empty), CultureInfo.InvariantCulture)).ToArray();
			return n.Length == 4 ? new Thickness(n[3], n[0], n[1], n[2]) : n.Length == 2 ? new Thickness(n[1], n[0], n[1], n[0]) : new Thickness(n.Length > 0 ? n[0] : 0);
		}
	}
}
