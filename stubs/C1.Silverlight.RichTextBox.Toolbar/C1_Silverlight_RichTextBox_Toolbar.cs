// Stand-in for the toolbar assembly's generated resource class: the tools' tooltip and message texts.
namespace C1.Silverlight.RichTextBox.Resources
{
	/// <summary>
	/// Each text here is a fixed English string, whatever the UI culture. The generated resource
	/// class instead reads its texts through a ResourceManager for the current culture.
	/// </summary>
	public static class C1_Silverlight_RichTextBox_Toolbar
	{
		public static string Font_Subscript => "Subscript";
		public static string Font_Superscript => "Superscript";
		public static string Font_TextHighlightColor => "Text Highlight Color";
		public static string Font_Underline => "Underline";
		public static string Insert_InsertHyperlink => "Insert Hyperlink";
		public static string Insert_InsertHyperlink_InvalidURL => "\"{0}\" is not a valid address.";
		public static string Insert_InsertImage => "Insert Image";
		public static string Insert_InsertImage_InvalidURL => "\"{0}\" is not a valid address.";
		public static string Insert_InsertImage_NotLoaded => "The image \"{0}\" could not be loaded.";
		public static string Insert_InsertSymbol => "Insert Symbol";
		public static string Insert_RemoveHyperlink => "Remove Hyperlink";
		public static string Paragraph_AlignTextRight => "Align Text Right";
		public static string Paragraph_Margin => "Margin";
		public static string Paragraph_Numbering => "Numbering";
		public static string Paragraph_Padding => "Padding";
		public static string Paragraph_ParagraphColor => "Paragraph Color";
		public static string Tools_Copy => "Copy";
		public static string Tools_Cut => "Cut";
		public static string Tools_FindAndReplace => "Find and Replace";
		public static string Tools_InsertRowsBelow => "Insert Rows Below";
		public static string Tools_InsertTable => "Insert Table";
		public static string Tools_MergeCells => "Merge Cells";
		public static string Tools_Paste => "Paste";
		public static string Tools_Redo => "Redo";
		public static string Tools_Undo => "Undo";
		public static string View_Draft => "Draft";
		public static string View_PrintLayout => "Print Layout";
		public static string View_Zoom => "Zoom";
	}
}
