/*
 * Walks the export element tree depth first and turns each element it recognizes into a PDF
 * element. It then lays the results out one per row of a single full-width column and writes the
 * file to the given path. Collect is the only path into ToGrid and ToMatrix. ToMatrix shapes the
 * dimension trees with Leaves, Axis and Heading, and Text renders every cell value the same way.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using TorveNor.Design.Page;
using TorveNor.Design.Page.Layouts;
using TorveNor.Design.Report.Matrix;
using TorveNor.Design.Report.Service;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.ServiceLayer.Utilities;

namespace PDFCreator
{
    /// <summary>
    /// The print export job's PDF renderer: the elements of a layout (stacks taken apart), one per row of a
    /// one-column layout: a report view as a grid (grouped by its first group), a matrix, and a chart, as the
    /// cells it draws; a text on a panel.
    /// </summary>
    public class PDFExportRenderer : IPDFExportRenderer
    {
        public void Render(AbstractUserContext userContext, ExportElement export, string path)
        {
            List<PDFElement> elements = new List<PDFElement>();
            Collect(userContext, export, elements);
            // At least one row is declared, so an export that yields nothing still gets a valid
            // layout. The single column has size 100.
            PDFDocumentCreator creator = new PDFDocumentCreator(new PDFLayout(new[] { new PDFLayoutColumn { Size = 100 } }, Math.Max(1, elements.Count)));
            // Element i goes to column 0, row i, spanning one column and one row, so Collect's
            // order becomes the page's top-to-bottom order.
            for (int i = 0; i < elements.Count; i++)
                creator.AddPDFElement(elements[i], 0, i, 1, 1);
            creator.Render(path);
        }

        private static void Collect(AbstractUserContext userContext, ExportElement element, List<PDFElement> elements)
        {
            // Only the two stack types have children. Their children are collected, recursively,
            // before anything the stack itself adds.
            ExportElement[] children = element is ExportLayoutStackVertical ? ((ExportLayoutStackVertical)element).Children
                : element is ExportLayoutStackHorizontal ? ((ExportLayoutStackHorizontal)element).Children : null;
            foreach (ExportElement child in children ?? new ExportElement[0])
                Collect(userContext, child, elements);
            if (element is ExportText)
                elements.Add(new Panel { textElements = new[] { new TextOnPanel { text = ((ExportText)element).Text } }, imageElements = new Image[0] });
            ExportReportView view = element as ExportReportView;
            if (view != null)
                elements.Add(ToGrid(ReportViewService.GetForExport(userContext, view.ReportContextId, view.ReportId, view.FolderId)));
            // Every element, stacks and report views included, is also offered to Source, so one
            // element can add more than one entry. Cells from a chart are titled with its
            // ChartKey; cells from any other element are untitled.
            Output cells = PrintExportService.Source(userContext, element);
            if (cells != null)
                elements.Add(ToMatrix(element is ExportChart ? ((ExportChart)element).ChartKey : null, cells));
        }

        private static Grid ToGrid(ReportViewContext context)
        {
            ReportViewResult result = context.ReportViewResult;
            // The first configured group picks the grouping column, matched on the column's ID,
            // else on its FieldName.
            string group = context.Configuration.Groups == null ? null : context.Configuration.Groups.FirstOrDefault();
            // Example: groups [Region] with Region as the third column give at = 2, and rows are
            // grouped by their third cell's text. No group or no match gives -1, so all rows fall
            // into one group and grouping is hidden.
            int at = Array.FindIndex(result.Columns, c => (c.ID ?? c.FieldName) == group);
            return new Grid
            {
                title = context.ReportName,
                showHeader = true,
                showGrouping = at >= 0,
                columns = result.Columns.Select(c => new Column(c.Title ?? c.FieldName)).ToArray(),
                rowData = result.Rows.GroupBy(r => at < 0 ? "" : Text(r.Data[at].OutputValue)).Select(g => new Group
                {
                    name = g.Key,
                    groupData = g.Select(r => new Row(r.Data.Select(d => Text(d.OutputValue)).ToArray())).ToArray()
                }).ToArray()
            };
        }

        /// <summary>
        /// The matrix's column headings nested as they are, its row headings flattened to their paths, then the total row
        /// the creator draws last (its heading only): the sub-totals' own, else one added.
        /// </summary>
        private static Matrix ToMatrix(string title, Output output)
        {
            // Both axes are reduced to their leaf dimensions in tree order. A null axis gives
            // none.
            List<DataDimension> columns = Leaves(output.Columns).ToList(), rows = Leaves(output.Rows).ToList();
            // Example: leaf rows A and B end without a Closure, so a Total row is appended and the
            // side axis reads A, B, Total.
            if (rows.LastOrDefault()?.DimensionType != DataDimensionType.Closure)
                rows.Add(new DataDimension { Name = "Total", DimensionType = DataDimensionType.Closure });
            Dictionary<Point, string> data = new Dictionary<Point, string>();
            // Cells are keyed by Point(column index, row index). A pair with no intersection,
            // including every cell of a Total row added here, holds an empty string.
            for (int x = 0; x < columns.Count; x++)
                for (int y = 0; y < rows.Count; y++)
                    data[new Point(x, y)] = Text(output.IntersectionData.FirstOrDefault(i => i.Row == rows[y] && i.Column == columns[x])?.ComputedValue);
            return new Matrix { title = title, TopAxis = Axis(output.Columns), SideAxis = rows.Select(r => new AxisHeader(Heading(r))).ToArray(), matrixData = data };
        }

        private static AxisHeader[] Axis(DataDimension[] dimensions)
        {
            // Keeps the column tree's nesting. A dimension with null Children gets null
            // SubCategories.
            return dimensions == null ? null : dimensions.Select(d => new AxisHeader(d.Name) { SubCategories = Axis(d.Children) }).ToArray();
        }

        private static IEnumerable<DataDimension> Leaves(IEnumerable<DataDimension> dimensions)
        {
            // Only a dimension with null Children is a leaf. A dimension with an empty Children
            // array yields nothing at all.
            return (dimensions ?? new DataDimension[0]).SelectMany(d => d.Children == null ? new[] { d } : Leaves(d.Children));
        }

        private static string Heading(DataDimension dimension)
        {
            // Example: leaf B under A under root R reads "R / A / B".
            return dimension.Parent == null ? dimension.Name : Heading(dimension.Parent) + " / " + dimension.Name;
        }

        private static string Text(object value)
        {
            // Invariant culture renders values the same on every machine, so 1.5 never becomes
            // 1,5. Null becomes an empty string.
            return Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
        }
    }
}
