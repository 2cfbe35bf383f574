/*
 * Carries the layout and style values for one text cell in a table grid. These cover the text with
 * its font, alignment, wrapping and maximum length; the border, background and foreground colours
 * and the margin; and the grid row and column with their spans.
 */
using TorveNor.Design.Report;
using TorveNor.Design.Report.Matrix.IntersectionTemplate;
using Decisions.Silverlight.UI.Utilities;
using System.Windows;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    public class TableCellTextElement
    {
        public string Text { get; set; }

        public double FontSize;

        public FontWeights FontWeight;

        public string FontStyle;

        public string TextDecorations = string.Empty;

        public TextAlignment TextAlignment { get; set; }

        public int TextMaxChars { get; set; }

        public TextWrapping TextWrapping { get; set; }

        public Thickness BorderThickness { get; set; }

        public DesignerColor Background { get; set; }

        public DesignerColor BorderBrush { get; set; }

        public DesignerColor Foreground { get; set; }

        public Thickness Margin { get; set; }

        /// <summary>
        /// Width and Height start as double.NaN rather than 0. Every comparison with NaN is false,
        /// so test them with double.IsNaN.
        /// </summary>
        public double Width = double.NaN;

        public double Height = double.NaN;

        public int Row { get; set; }

        public int Column { get; set; }

        public int RowSpan { get; set; }

        public int ColumnSpan { get; set; }

        public TemplateHorizontalAlignment HorizontalContentAlignment { get; set; }

        public TemplateVerticalAlignment VerticalContentAlignment { get; set; }

        public string FontFamilyName { get; set; }
    }
}
