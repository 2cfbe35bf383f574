// Stand-in for ComponentOne's C1RichTextBox: an editor of a C1 document (see Documents/) shown in a WPF RichTextBox.
// Changes made through the document model are shown at once; what the user types is read back into the model.
// Html reads and writes the document as HTML through HtmlFilter; DocumentHistory undoes and redoes changes.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using C1.Silverlight.RichTextBox.Documents;
using C1.Silverlight;
using WpfRichTextBox = System.Windows.Controls.RichTextBox;

namespace C1.Silverlight.RichTextBox
{
	public enum TextViewMode
	{
		Draft,
		Print
	}

	public enum HtmlEncoding
	{
		Inline
	}

	public enum ClipboardMode
	{
		RichText,
		PlainText
	}

	public class C1TextChangedEventArgs : EventArgs
	{
	}

	public class C1RichTextBox : Control
	{
		readonly WpfRichTextBox box = new WpfRichTextBox { AcceptsTab = true, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
		readonly FlowRenderer renderer = new FlowRenderer();
		C1Document document;
		C1TextRange selection;
		bool updating;
		TextViewMode viewMode;
		TextWrapping textWrapping = TextWrapping.Wrap;

		public C1RichTextBox()
		{
			HtmlFilter = new HtmlFilter();
			ViewManager = new C1TextViewManager(this);
			AddVisualChild(box);
			SetDocument(new C1Document());
			DocumentHistory = new DocumentHistory(() => HtmlConverter.Write(document, HtmlFilter), html => { SetDocument(HtmlConverter.Read(html, HtmlFilter)); OnTextChanged(); });
			box.TextChanged += OnBoxTextChanged;
			box.SelectionChanged += OnBoxSelectionChanged;
		}

		protected override int VisualChildrenCount => 1;

		protected override Visual GetVisualChild(int index) => box;

		protected override Size MeasureOverride(Size constraint)
		{
			box.Measure(constraint);
			return box.DesiredSize;
		}

		protected override Size ArrangeOverride(Size arrangeBounds)
		{
			box.Arrange(new Rect(arrangeBounds));
			return arrangeBounds;
		}

		public event EventHandler<C1TextChangedEventArgs> TextChanged;
		public event EventHandler SelectionChanged;
		public event EventHandler DocumentChanged;
		public event EventHandler<PropertyChangedEventArgs<TextViewMode>> ViewModeChanged;

		public HtmlFilter HtmlFilter { get; private set; }

		public DocumentHistory DocumentHistory { get; private set; }

		public C1TextViewManager ViewManager { get; private set; }

		/// <summary>With a spell checker set, misspelled words are marked while typing.</summary>
		public C1.Silverlight.SpellChecker.C1SpellChecker SpellChecker
		{
			get { return spellChecker; }
			// This stub only checks the given checker for null. Marking is done by WPF's built-in
			// spell check, not by the C1SpellChecker's dictionary and options, which
			// ComponentOne's control uses.
			set { spellChecker = value; box.SpellCheck.IsEnabled = value != null; }
		}
		C1.Silverlight.SpellChecker.C1SpellChecker spellChecker;

		public ClipboardMode ClipboardMode { get; set; }

		public bool IsReadOnly
		{
			get { return box.IsReadOnly; }
			set { box.IsReadOnly = value; }
		}

		public TextWrapping TextWrapping
		{
			get { return textWrapping; }
			set { textWrapping = value; ApplyLayout(); }
		}

		public TextViewMode ViewMode
		{
			get { return viewMode; }
			set
			{
				if (viewMode == value) return;
				var old = viewMode;
				viewMode = value;
				ApplyLayout();
				if (ViewModeChanged != null) ViewModeChanged(this, new PropertyChangedEventArgs<TextViewMode>(old, value));
			}
		}

		public static readonly DependencyProperty ZoomProperty =
			DependencyProperty.Register("Zoom", typeof(double), typeof(C1RichTextBox), new PropertyMetadata(1.0, (d, e) => ((C1RichTextBox)d).box.LayoutTransform = new ScaleTransform((double)e.NewValue, (double)e.NewValue)));

		public double Zoom
		{
			get { return (double)GetValue(ZoomProperty); }
			set { SetValue(ZoomProperty, value); }
		}

		public double HorizontalOffset => box.HorizontalOffset;

		public double VerticalOffset => box.VerticalOffset;

		public C1TextRange Selection
		{
			get { return selection ?? (selection = new C1TextRange(new C1TextPointer(document, document.Children.Count), new C1TextPointer(document, document.Children.Count))); }
			set
			{
				selection = value;
				var start = ToShown(value.Start);
				var end = ToShown(value.End);
				if (start != null && end != null)
				{
					updating = true;
					box.Selection.Select(start, end);
					updating = false;
				}
				if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty);
			}
		}

		public string Html
		{
			get { return HtmlConverter.Write(document, HtmlFilter); }
			set
			{
				SetDocument(HtmlConverter.Read(value, HtmlFilter));
				DocumentHistory.Reset();
				if (DocumentChanged != null) DocumentChanged(this, EventArgs.Empty);
				OnTextChanged();
			}
		}

		/// <summary>
		/// This stub ignores the encoding and always returns the same HTML as Html. ComponentOne's
		/// control writes style information inline for HtmlEncoding.Inline.
		/// </summary>
		public string GetHtml(HtmlEncoding encoding) => Html;

		public string Text
		{
			get { return new C1TextRange(new C1TextPointer(document, 0), new C1TextPointer(document, document.Children.Count)).Text; }
			set
			{
				var newDocument = new C1Document();
				foreach (var line in (value ?? string.Empty).Replace("\r\n", "\n").Split('\n'))
				{
					var paragraph = new C1Paragraph();
					paragraph.Children.Add(new C1Run { Text = line });
					newDocument.Children.Add(paragraph);
				}
				SetDocument(newDocument);
				DocumentHistory.Reset();
				if (DocumentChanged != null) DocumentChanged(this, EventArgs.Empty);
				OnTextChanged();
			}
		}

		public new void Focus() => box.Focus();

		public void ClipboardCopy() => box.Copy();

		public void ClipboardCut() => box.Cut();

		public void ClipboardPaste()
		{
			if (ClipboardMode == ClipboardMode.PlainText && Clipboard.ContainsText())
				box.Selection.Text = Clipboard.GetText();
			else
				box.Paste();
		}

		/// <summary>The document position nearest to a point of the box.</summary>
		public C1TextPointer GetPositionFromPoint(Point point) => FromShown(box.GetPositionFromPoint(point, true));

		void SetDocument(C1Document newDocument)
		{
			if (document != null) document.Changed -= OnModelChanged;
			document = newDocument;
			document.Changed += OnModelChanged;
			selection = null;
			Render();
		}

		void Render()
		{
			updating = true;
			box.Document = renderer.Render(document);
			updating = false;
			ApplyLayout();
		}

		void ApplyLayout()
		{
			var flow = box.Document;
			flow.PageWidth = viewMode == TextViewMode.Print ? 816 : textWrapping == TextWrapping.NoWrap ? 100000 : double.NaN;
			flow.PagePadding = viewMode == TextViewMode.Print ? new Thickness(96) : new Thickness(4);
		}

		void OnModelChanged(object sender, EventArgs e)
		{
			Render();
			DocumentHistory?.Record();
			OnTextChanged();
		}

		void OnBoxTextChanged(object sender, TextChangedEventArgs e)
		{
			if (updating) return;
			if (document != null) document.Changed -= OnModelChanged;
			document = renderer.Read(box.Document);
			document.Changed += OnModelChanged;
			// The shown elements now stand for the new model's elements.
			updating = true;
			box.Document = renderer.Render(document);
			updating = false;
			ApplyLayout();
			DocumentHistory.Record();
			OnTextChanged();
		}

		void OnBoxSelectionChanged(object sender, RoutedEventArgs e)
		{
			if (updating) return;
			var start = FromShown(box.Selection.Start);
			var end = FromShown(box.Selection.End);
			if (start != null && end != null) selection = new C1TextRange(start, end);
			if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty);
		}

		void OnTextChanged()
		{
			if (TextChanged != null) TextChanged(this, new C1TextChangedEventArgs());
		}

		internal TextPointer ToShown(C1TextPointer pointer)
		{
			if (pointer.Element.IsRoot)
				return pointer.Offset < document.Children.Count ? ((Block)renderer.Shown(document.Children[pointer.Offset]))?.ElementStart : box.Document.ContentEnd;
			var shown = renderer.Shown(pointer.Element);
			if (shown == null) return null;
			if (pointer.Element is C1Run) return shown.ContentStart.GetPositionAtOffset(pointer.Offset) ?? shown.ContentEnd;
			return pointer.Offset < pointer.Element.Children.Count ? renderer.Shown(pointer.Element.Children[pointer.Offset])?.ElementStart ?? shown.ContentEnd : shown.ContentEnd;
		}

		internal C1TextPointer FromShown(TextPointer pointer)
		{
			if (pointer == null) return null;
			var run = pointer.Parent as Run;
			if (run != null && run.Tag is C1Run)
				return new C1TextPointer((C1Run)run.Tag, run.ContentStart.GetOffsetToPosition(pointer));
			var element = pointer.Parent as TextElement;
			if (element != null && element.Tag is C1TextElement)
				return new C1TextPointer((C1TextElement)element.Tag, 0);
			return new C1TextPointer(document, 0);
		}

		internal C1TextElement ElementAt(Point point)
		{
			var pointer = box.GetPositionFromPoint(point, true);
			for (var element = pointer?.Parent as TextElement; element != null; element = element.Parent as TextElement)
				if (element.Tag is C1TextElement) return (C1TextElement)element.Tag;
			return null;
		}

		internal Rect RectAt(C1TextPointer pointer)
		{
			var shown = ToShown(pointer);
			return shown != null ? shown.GetCharacterRect(LogicalDirection.Forward) : Rect.Empty;
		}

		internal Point PointIn(UIElement relativeTo, MouseEventArgs e) => e.GetPosition(box);
	}

	/// <summary>Maps between points of the box and document positions.</summary>
	public class C1TextViewManager
	{
		readonly C1RichTextBox owner;

		internal C1TextViewManager(C1RichTextBox owner)
		{
			this.owner = owner;
		}

		public Point GetPointFromMouseEvent(UIElement relativeTo, MouseEventArgs e) => owner.PointIn(relativeTo, e);

		public C1TextElement GetElementFromPoint(Point point) => owner.ElementAt(point);

		public Rect GetRectFromPosition(C1TextPointer pointer) => owner.RectAt(pointer);
	}
}
