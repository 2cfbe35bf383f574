/*
 * Renders small layouts to PDF files in the temp directory and checks only the file's envelope,
 * not what is drawn on the page. Each test builds a PDFLayout from column sizes and a row count.
 * It places elements through AddPDFElement with four numbers for position and span, then calls
 * Render once with a file path. The first test covers a grouped grid, a matrix and a panel
 * together; the second covers a matrix whose top axis mixes a header with subcategories and a
 * plain one. Each test writes to its own fixed file name, so a rerun overwrites the previous file.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using PDFCreator;
using Xunit;

namespace Tests.Modules
{
    public class PDFCreatorTests
    {
        [Fact]
        public void RendersGridMatrixAndPanelToPdf()
        {
            // Two columns of size 50 each, and 2 as the second constructor argument.
            var layout = new PDFLayout(new[] { new PDFLayoutColumn { Size = 50 }, new PDFLayoutColumn { Size = 50 } }, 2);
            var creator = new PDFDocumentCreator(layout);
            // One group, North, with two rows of two cells, matching the two columns Item and Qty;
            // header and grouping are both shown.
            creator.AddPDFElement(new Grid { title = "Orders", showHeader = true, showGrouping = true, columns = new[] { new Column("Item"), new Column("Qty") },
                rowData = new[] { new Group { name = "North", groupData = new[] { new Row("Bolts", "12"), new Row("Nuts", "7") } } } }, 0, 0, 1, 1);
            // Two top headers and two side headers give four cells, but matrixData fills only two
            // of them, so rendering has to cope with missing cells.
            creator.AddPDFElement(new Matrix { title = "Sales", TopAxis = new[] { new AxisHeader("Q1"), new AxisHeader("Q2") },
                SideAxis = new[] { new AxisHeader("East"), new AxisHeader("Total") },
                matrixData = new Dictionary<Point, string> { { new Point(0, 0), "3" }, { new Point(1, 0), "4" } } }, 1, 0, 1, 1);
            // imageElements gets an empty array rather than null. The panel's last four arguments
            // differ from the other elements' only in the value 2.
            creator.AddPDFElement(new Panel { title = "Notes", textElements = new[] { new TextOnPanel { text = "Checked", xyPosition = new Point(5, 5) } },
                imageElements = new PDFCreator.Image[0] }, 0, 1, 2, 1);
            string path = Path.Combine(Path.GetTempPath(), "pdfcreator-test.pdf");
            creator.Render(path);

            // Read as ASCII so the PDF keywords can be searched as plain text. Binary stream bytes
            // become noise that these checks ignore.
            string text = Encoding.ASCII.GetString(File.ReadAllBytes(path));
            Assert.StartsWith("%PDF-", text);
            Assert.Contains("/Type /Page", text);
            // TrimEnd lets a trailing newline after the %%EOF marker pass.
            Assert.EndsWith("%%EOF", text.TrimEnd());
        }

        [Fact]
        public void RendersAMatrixWhoseTopHeadersMixSubcategoriesAndLeaves()
        {
            // A single full-width column of size 100, with 1 as the second argument.
            var layout = new PDFLayout(new[] { new PDFLayoutColumn { Size = 100 } }, 1);
            var creator = new PDFDocumentCreator(layout);
            // Q1 has two subcategories and Q2 has none, giving three leaf headers: Jan, Feb and
            // Q2. The three values lie along X 0, 1 and 2 at Y 0, one for each leaf.
            creator.AddPDFElement(new Matrix { title = "Sales", TopAxis = new[] { new AxisHeader("Q1") { SubCategories = new[] { new AxisHeader("Jan"), new AxisHeader("Feb") } }, new AxisHeader("Q2") },
                SideAxis = new[] { new AxisHeader("East"), new AxisHeader("Total") },
                matrixData = new Dictionary<Point, string> { { new Point(0, 0), "1" }, { new Point(1, 0), "2" }, { new Point(2, 0), "3" } } }, 0, 0, 1, 1);
            string path = Path.Combine(Path.GetTempPath(), "pdfcreator-mixed-test.pdf");
            creator.Render(path);

            // Only checks that Render finishes and the file starts like a PDF. A failure to lay
            // out the mixed axis would surface as an exception from Render.
            Assert.StartsWith("%PDF-", Encoding.ASCII.GetString(File.ReadAllBytes(path)));
        }
    }
}
