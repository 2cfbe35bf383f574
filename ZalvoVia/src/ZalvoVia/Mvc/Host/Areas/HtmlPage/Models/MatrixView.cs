/*
 * Turns a matrix report's Output into a page model. The row and column dimension trees are copied
 * into nested HeaderInfo lists, and then each intersection becomes a cell that points at the leaf
 * row heading and the leaf column heading whose dimensions match its own. PrepareData replaces
 * MatrixInfo on every call, so a null output leaves an empty matrix.
 */
using System.Collections.Generic;
using System.Linq;
using TorveNor.Design.Report.Matrix;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    /// <summary>
    /// A matrix report's output laid out for the page: headings from its row and column dimensions, and a cell for
    /// each intersection, owned by the innermost row and column headings it falls under.
    /// </summary>
    public class MatrixView
    {
        public MatrixInfo MatrixInfo { get; private set; } = new MatrixInfo();

        public void PrepareData(Output output)
        {
            MatrixInfo = new MatrixInfo();
            if (output == null) return;
            Build(output.Rows, MatrixInfo.Rows);
            Build(output.Columns, MatrixInfo.Columns);
            // Only leaf headings can own a cell. When several leaves match, the first one in
            // depth-first order wins; when none matches, the owner stays null.
            List<HeaderInfo> rows = Leaves(MatrixInfo.Rows).ToList(), columns = Leaves(MatrixInfo.Columns).ToList();
            foreach (IntersectionData intersection in output.IntersectionData ?? new IntersectionData[0])
                MatrixInfo.Cells.Add(new CellInfo
                {
                    IntersectionData = intersection,
                    OwningRow = rows.FirstOrDefault(r => Same(r.Dimension, intersection.Row)),
                    OwningColumn = columns.FirstOrDefault(c => Same(c.Dimension, intersection.Column))
                });
        }

        private static void Build(DataDimension[] dimensions, List<HeaderInfo> headers)
        {
            foreach (DataDimension dimension in dimensions ?? new DataDimension[0])
            {
                // Index is the heading's position among its siblings, because headers is the list
                // for a single level of the tree.
                HeaderInfo header = new HeaderInfo { Dimension = dimension, Index = headers.Count };
                headers.Add(header);
                Build(dimension.Children, header.Children);
            }
        }

        private static IEnumerable<HeaderInfo> Leaves(List<HeaderInfo> headers)
        {
            return headers.SelectMany(h => h.Children.Count == 0 ? new[] { h } : Leaves(h.Children));
        }

        private static bool Same(DataDimension a, DataDimension b)
        {
            // Two dimensions match when they are the same instance, or when both have the same
            // non-null Id.
            return a == b || (a != null && b != null && a.Id != null && a.Id == b.Id);
        }
    }
}
