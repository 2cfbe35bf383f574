/*
 * Describes one table cell as a container with border, colours, margin, font and a grid position
 * given by row, column and spans. It also holds a list of child objects that AddChildren appends
 * to and ItemsCount counts.
 */
using System.Collections.Generic;

using TorveNor.Design.Report.Matrix.IntersectionTemplate;
using Decisions.Silverlight.UI.Utilities;
using System.Windows;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    public class TableCellView
    {
        public Thickness BorderThickness { get; set; }

        public DesignerColor Background { get; set; }

        public DesignerColor BorderBrush { get; set; }

        public DesignerColor Foreground { get; set; }

        public Thickness Margin { get; set; }

        public string FontFamilyName { get; set; }

        public double Width;

        public double Height;

        public double FontSize;

        public FontWeights FontWeight;

        public System.Drawing.FontStyle FontStyle;

        public int Row { get; set; }

        public int Column { get; set; }

        public int RowSpan { get; set; }

        public int ColumnSpan { get; set; }

        public TemplateHorizontalAlignment HorizontalContentAlignment { get; set; }

        public List<object> children = new List<object>();

        public void AddChildren(object element)
        {
            // children is a public field and can be replaced. If the list is null, AddChildren
            // drops the element without notice, while ItemsCount throws NullReferenceException.
            if (this.children != null)
                this.children.Add(element);
        }

        public int ItemsCount
        {
            get
            {
                return this.children.Count;
            }
        }
    }
}
