/*
 * Turns a grid layout of report elements into a landscape PDF. Callers construct the creator with
 * a PDFLayout, place elements with AddPDFElement, then call Render with an output path. Placement
 * state lives in layoutArray: the top-left cell of each span holds the element and its span sizes,
 * while every covered cell is only marked busy. Render builds one MigraDoc table whose columns
 * follow the layout widths and merges cells by the stored spans. It writes each title and
 * dispatches by element type to DrawGrid, DrawMatrix, DrawChart or DrawPanel, which nest their
 * content into the given cell, with CopyFont mapping the project's Font onto MigraDoc fonts.
 */
using System;
using System.Drawing;

using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.MigraDoc.DocumentObjectModel.Shapes;
using MigraDocCore.Rendering;

namespace PDFCreator
{
    /// <summary>
    /// Render reads layoutArray without clearing it, so a second Render call on the same instance
    /// draws the same placements again.
    /// </summary>
    public class PDFDocumentCreator
    {
        /// <summary>
        /// Class LayoutCell - is a container for a PDFElement, which also encapsulates the span-state of the PDFElement.
        /// </summary>
        private class LayoutCell
        {
            /// <summary>
            /// Set only on the top-left cell of a placed span; null means nothing starts here, and
            /// Render skips the cell.
            /// </summary>
            public PDFElement element;
            /// <summary>
            /// Span sizes count layout columns and rows; Render turns them into MergeRight =
            /// colspan - 1 and MergeDown = rowspan - 1.
            /// </summary>
            public int colspan = 1;
            public int rowspan = 1;
            /// <summary>
            /// True on a span's top-left cell and on every cell it covers; AddPDFElement reads it
            /// to detect occupied positions.
            /// </summary>
            public bool isBusy = false;
        }

        /// <summary>
        /// Fixes the row and column counts of layoutArray and supplies the column widths used by
        /// Render.
        /// </summary>
        private PDFLayout layout;
        /// <summary>
        /// Indexed [row, column], that is [ypos, xpos]; the constructor creates every entry, so
        /// later lookups never meet null.
        /// </summary>
        private LayoutCell[,] layoutArray;

        /// <summary>
        /// The image-source setup is process-wide and done at most once, before any
        /// ImageSource.FromFile call in DrawChart or DrawPanel.
        /// </summary>
        public PDFDocumentCreator(PDFLayout layout)
        {
            // MigraDocCore reads images through ImageSharp once this is set.
            if (ImageSource.ImageSourceImpl == null)
                ImageSource.ImageSourceImpl = new PdfSharpCore.Utils.ImageSharpImageSource<SixLabors.ImageSharp.PixelFormats.Rgba32>();
            this.layout = layout;
            // Construct the array that holds the concrete PDF element
            // and its span info.
            layoutArray = new LayoutCell[layout.Rows, layout.Columns.Length];
            // Fill every slot so AddPDFElement and Render can read isBusy and element without null
            // checks.
            for (int row = 0; row < layout.Rows; row++)
                for (int col = 0; col < layout.Columns.Length; col++)
                    layoutArray[row, col] = new LayoutCell();
        }

        /// <summary>
        /// xpos and xspan count layout columns, ypos and yspan count rows, with zero-based
        /// positions. Example: with 3 rows, ypos 1 and yspan 2 pass because 1 + 2 - 1 = 2 is the
        /// last row.
        /// </summary>
        public void AddPDFElement(PDFElement element, int xpos, int ypos, int xspan, int yspan)
        {
            // Check
            if (xspan < 1)
                throw new Exception("The xspan value must be 1 or higher!");
            if (yspan < 1)
                throw new Exception("The yspan value must be 1 or higher!");
            // The last row the span touches, ypos + yspan - 1, must exist in the layout.
            if (ypos + yspan - 1 >= layout.Rows)
                throw new Exception("The ypos value exceeds number of rows in the layout!");
            if (xpos + xspan - 1 >= layout.Columns.Length)
                throw new Exception("The xpos value exceeds number of columns in the layout!");

            // If the requested start is taken, only one fallback is tried: the row directly below
            // in the same column, provided the shifted span still ends inside the layout. Example:
            // 3 rows, ypos 0, yspan 2 and (0, xpos) busy: 0 + 2 <= 2 and row 1 is free, so the
            // element moves to row 1 and covers rows 1 and 2. Only column xpos is tested before
            // the span is marked.
            int i = ypos;
            if (layoutArray[i, xpos].isBusy)
            {
                if (i + yspan <= layout.Rows - 1 && layoutArray[i + 1, xpos].isBusy == false)
                    i++;
                else
                    throw new Exception("There is no place for the element!");
            }

            // Accommodate the element for printing.
            layoutArray[i, xpos].element = element;
            layoutArray[i, xpos].colspan = xspan;
            layoutArray[i, xpos].rowspan = yspan;
            layoutArray[i, xpos].isBusy = true;

            // Make the element's cell at i, xpos "busy" by column and by row.
            for (int y = i; y < i + yspan; y++)
                for (int x = xpos; x < xpos + xspan; x++)
                    layoutArray[y, x].isBusy = true;
        }

        /// <summary>
        /// Creates PDF file with PDF elements and Layout specified by the PDFDocument instance.
        /// </summary>
        /// <param name="path">The path to be used to save the PDF file.</param>
        public void Render(string path)
        {
            #region Setup document

            // Create a MigraDoc document
            Document document = new Document();
            // Landscape page; the column widths below are derived from this page setup.
            document.DefaultPageSetup.Orientation = Orientation.Landscape;

            // Add a section to the document
            Section section = document.AddSection();

            // Create a table 
            Table table = section.AddTable();
            // Distance sets the padding between each outer cell's border and its content on all
            // sides.
            table.Borders.Distance = 5;

            #endregion

            #region Setup Layout

            // Apply space for each column
            double usefulPageSpace = document.DefaultPageSetup.PageHeight
                                     - document.DefaultPageSetup.TopMargin
                                     - document.DefaultPageSetup.BottomMargin;

            // usefulPageSpace is the page height less the top and bottom margins. A single layout
            // column takes all of it, whatever its Size and SizeType.
            if (layout.Columns.Length == 1)
            {
                table.AddColumn(usefulPageSpace);
            }
            else
                foreach (PDFLayoutColumn column in layout.Columns)
                {
                    // Percent columns get that share of usefulPageSpace; PDFLayout has checked
                    // that the percents sum to 100. Example: 500 points with sizes 30 and 70 gives
                    // 150 and 350. Fixed sizes are passed straight through as points.
                    if (column.SizeType == PDFLayoutColumnSizeType.Percent)
                    {
                        // The product is taken in double before dividing by 100, so a share such
                        // as 33 percent keeps its fraction instead of being truncated.
                        table.AddColumn(usefulPageSpace * column.Size / 100);
                    }
                    else
                        table.AddColumn(column.Size);
                }
            #endregion

            #region populate table
            // Lets the outer table break across pages instead of moving as one block.
            table.KeepTogether = false;
            // Insert rows
            for (int row = 0; row < layout.Rows; row++)
            {
                // One MigraDoc row per layout row, added even when the row holds no element, so
                // row indexes match layoutArray and MergeDown spans reach existing rows.
                MigraDocCore.DocumentObjectModel.Tables.Row tableRow = table.AddRow();
                double h = (double)table.Borders.DistanceFromTop;

                for (int col = 0; col < layout.Columns.Length; col++)
                {
                    // Only a span's top-left cell carries the element; covered cells are null here
                    // and are absorbed by the merges set below.
                    if (layoutArray[row, col].element != null)
                    {
                        PDFElement element = layoutArray[row, col].element;

                        #region Setup cell span

                        // Prepare the cell span layout
                        if (layoutArray[row, col].colspan > 1)
                        {
                            // Example: colspan 3 gives MergeRight 2, joining this cell with the
                            // next two to its right.
                            tableRow[col].MergeRight = layoutArray[row, col].colspan - 1;
                        }
                        if (layoutArray[row, col].rowspan > 1)
                        {
                            tableRow[col].MergeDown = layoutArray[row, col].rowspan - 1;
                        }

                        #endregion

                        #region Print title if present
                        // Running content height: the title font size plus whatever the draw
                        // method returns.
                        double titleHeight = 0;
                        // The title is a separate paragraph placed before the content, so both sit
                        // in the same merged cell.
                        if (!String.IsNullOrEmpty(element.title))
                        {
                            Paragraph paragraph = new Paragraph();
                            // Copy the PDFElemnt's TitleFont settings to the MigraDoc Paragraph  
                            CopyFont(element.TitleFont, paragraph.Format.Font);
                            paragraph.AddText(element.title);
                            tableRow[col].Elements.Add(paragraph);
                            titleHeight += element.TitleFont.Size;
                        }
                        #endregion


                        #region Print content
                        #region Grid
                        // Dispatch by runtime type; a PDFElement that is none of these four types
                        // gets only its title.
                        if (element is Grid)
                        {
                            titleHeight += DrawGrid((Grid)element, tableRow[col]);
                        }
                        #endregion
                        #region Matrix
                        else if (element is Matrix)
                        {
                            titleHeight += DrawMatrix((Matrix)element, tableRow[col]);
                        }
                        #endregion
                        #region Chart
                        else if (element is Chart)
                        {
                            titleHeight += DrawChart((Chart)element, tableRow[col]);
                        }
                        #endregion
                        #region Panel
                        else if (element is Panel)
                        {
                            titleHeight += DrawPanel((Panel)element, tableRow[col]);
                        }
                        #endregion
                        #endregion

                    }

                }
            }


            #endregion

            #region Prepare Renderer and Save

            // RENDERER
            MigraDocCore.Rendering.PdfDocumentRenderer renderer
                = new MigraDocCore.Rendering.PdfDocumentRenderer();
            // The document must be rendered before renderer.PdfDocument exists to be saved to
            // path.
            renderer.Document = document;
            renderer.RenderDocument();
            // SAVE
            renderer.PdfDocument.Save(path);

            #endregion
        }

        /// <summary>
        /// Builds a nested bordered table for the grid inside cell and returns an estimated height:
        /// the border width, plus each header, group-title and data row's font size and
        /// vertPadding.
        /// </summary>
        private double DrawGrid(Grid grid, MigraDocCore.DocumentObjectModel.Tables.Cell cell)
        {
            MigraDocCore.DocumentObjectModel.Tables.Table table
                        = new MigraDocCore.DocumentObjectModel.Tables.Table();

            // Table setup.
            table.Borders.Width = 1;
            // With Distance 5 and Width 1, vertPadding below is 5 + 5 + 1 = 11 points per row, and
            // cellHeight starts at 1.
            table.Borders.Distance = 5;
            // Grid rows may split across pages.
            table.KeepTogether = false;

            // Calculated the cell's height.
            double vertPadding = (float)table.Borders.DistanceFromTop
                                    + (float)table.Borders.DistanceFromBottom
                                    + (float)table.Borders.Width;

            // Will be used for calculating the cell's height.
            double cellHeight = (double)table.Borders.Width;

            // Calculate each column's width.
            double columnWidth = (float)cell.Column.Width / grid.columns.Length;

            // Add columns to the table.
            foreach (Column c in grid.columns)
            {
                // Every grid column gets an equal share of the outer column's width; example: a
                // 300 point column with 3 grid columns gives 100 points each.
                table.AddColumn(columnWidth);
            }

            #region Grid Header

            if (grid.showHeader)
            {
                MigraDocCore.DocumentObjectModel.Tables.Row tableRow;

                // Add a new row for the header.
                tableRow = table.AddRow();
                CopyFont(grid.HeaderFont, tableRow.Format.Font);

                // Format the header.
                tableRow.HeadingFormat = true;
                // HeadingFormat makes MigraDoc repeat this row at the top of each page the table
                // spans; the gray is converted from System.Drawing through its ARGB value.
                tableRow.Shading.Color = new MigraDocCore.DocumentObjectModel.Color((uint)System.Drawing.Color.LightGray.ToArgb());

                for (int i = 0; i < grid.columns.Length; i++)
                {
                    Paragraph p = tableRow.Cells[i].AddParagraph();
                    p.Format.Alignment = ParagraphAlignment.Center;
                    p.AddText(grid.columns[i].name);
                }

                // With the default header font this adds 10 + 11 = 21 points.
                cellHeight += grid.HeaderFont.Size + vertPadding;
            }
            #endregion

            #region Populate Rows

            // Groups are written in order; grid.rowData and each group's groupData must be
            // non-null for these loops.
            foreach (Group group in grid.rowData)
            {
                // Add a group "title" if told to do so.
                if (grid.showGrouping)
                {
                    MigraDocCore.DocumentObjectModel.Tables.Row tableRow;

                    tableRow = table.AddRow();
                    CopyFont(group.GroupNameFont, tableRow.Format.Font);

                    // Merge the cells to display the group name.
                    tableRow.Cells[0].MergeRight = grid.columns.Length - 1;

                    // The group title row merges all of its cells into the first one (MergeRight =
                    // column count - 1), so the name spans the grid width.
                    tableRow.Cells[0].AddParagraph().AddText(group.name);
                    // The default group font adds 9 + 11 = 20 points.
                    cellHeight += group.GroupNameFont.Size + vertPadding;
                }

                foreach (Row r in group.groupData)
                {
                    MigraDocCore.DocumentObjectModel.Tables.Row tableRow;
                    // Add a new row.
                    tableRow = table.AddRow();
                    CopyFont(grid.BodyFont, tableRow.Format.Font);

                    for (int i = 0; i < grid.columns.Length; i++)
                    {
                        // Each Row needs at least as many values as the grid has columns; extra
                        // values are ignored, and a shorter array throws IndexOutOfRangeException.
                        string columnData = r.columnValues[i];

                        // Perform an indent if there is a group title.
                        if (grid.showGrouping && i == 0)
                        {
                            // Two no-break spaces indent the first cell of each grouped row
                            // beneath its group title.
                            columnData = "\u00A0\u00A0" + r.columnValues[i];
                        }
                        
                        tableRow.Cells[i].AddParagraph().AddText(columnData);
                    }
                    // Worked total with the header on, grouping on, one group of two rows and
                    // default fonts: 1 + 21 + 20 + 20 + 20 = 82.
                    cellHeight += grid.BodyFont.Size + vertPadding;
                }
            }

            #endregion

            // Add the table to the parent cell.
            cell.Elements.Add(table);

            return cellHeight;
        }
        
        /// <summary>
        /// Renders a cross-tab: column 0 holds the side-axis labels, and each top-axis header takes
        /// one column, or one per subcategory. The height estimate is built the same way as in
        /// DrawGrid.
        /// </summary>
        private double DrawMatrix(Matrix matrix, MigraDocCore.DocumentObjectModel.Tables.Cell cell)
        {
            MigraDocCore.DocumentObjectModel.Tables.Table table
                        = new MigraDocCore.DocumentObjectModel.Tables.Table();

            // Table setup.
            table.Borders.Width = 1;
            table.Borders.Distance = 5;

            // Calculated the cell's height.
            double vertPadding = (float)table.Borders.DistanceFromTop
                                    + (float)table.Borders.DistanceFromBottom
                                    + (float)table.Borders.Width;

            // Will be used for calculating the cell's height.
            double cellHeight = (double)table.Borders.Width;

            #region Prepare table columns

            // Set when any top header has subcategories, which adds a second header row.
            bool hasSubcats = false;
            // The leading column holds the side-axis labels and the top-left corner.
            table.AddColumn();

            // Create the right number of columns.
            foreach (AxisHeader top in matrix.TopAxis)
            {
                // Example: top headers A with two subcategories and B with none give 1 + 2 + 1 = 4
                // columns.
                if (top.SubCategories != null)
                {
                    foreach (AxisHeader subCat in top.SubCategories)
                    {
                        table.AddColumn();
                    }
                    hasSubcats = true;
                }
                else
                {
                    table.AddColumn();
                }
            }


            // Calculate each column's width.
            double columnWidth = (float)cell.Column.Width / (table.Columns.Count);

            // Width is split evenly over all columns, the label column included; example: 400
            // points over 4 columns gives 100 each.
            foreach (MigraDocCore.DocumentObjectModel.Tables.Column column in table.Columns)
            {
                // Set the correct column width.
                column.Width = columnWidth;
            }
            #endregion

            #region Print top header

            MigraDocCore.DocumentObjectModel.Tables.Row tableRow;
            // Add a new row.
            tableRow = table.AddRow();
            CopyFont(matrix.HeaderFont, tableRow.Format.Font);

            // Format the header.
            tableRow.HeadingFormat = true;
            tableRow.Shading.Color = new MigraDocCore.DocumentObjectModel.Color((uint)System.Drawing.Color.LightGray.ToArgb());

            // Print headers.
            int colCount = 1;

            // colCount starts at 1 to leave the corner cell empty. A header with subcategories is
            // merged over that many columns, and colCount jumps past them. Example with A(2) and
            // B: A goes in column 1 merged right by 1, and B goes in column 3.
            foreach (AxisHeader header in matrix.TopAxis)
            {
                tableRow.Cells[colCount].AddParagraph().AddText(header.Name);
                tableRow.Cells[colCount].Format.Alignment = ParagraphAlignment.Center;
                // Check for subcategories
                if (header.SubCategories != null)
                {
                    tableRow.Cells[colCount].MergeRight = header.SubCategories.Length - 1;
                    // Skip to the next cell.
                    colCount += header.SubCategories.Length;
                }
                else
                {
                    colCount++;
                }
            }

            cellHeight += matrix.HeaderFont.Size + vertPadding;

            #endregion

            #region Print subcategory header

            if (hasSubcats)
            {
                // Add a new row.
                tableRow = table.AddRow();
                CopyFont(matrix.HeaderFont, tableRow.Format.Font);

                // Format the header.
                tableRow.HeadingFormat = true;
                tableRow.Shading.Color = new MigraDocCore.DocumentObjectModel.Color((uint)System.Drawing.Color.LightGray.ToArgb());

                // The corner cell merges down into the subcategory row, so it fills both header
                // rows.
                table.Rows[0].Cells[0].MergeDown = 1;
                // Print headers.
                colCount = 1;

                foreach (AxisHeader header in matrix.TopAxis)
                {
                    // Leaf headers leave their cell in this row empty; only subcategory names are
                    // written, one column each.
                    if (header.SubCategories == null)
                    {
                        colCount++;
                        continue;
                    }
                    foreach (AxisHeader subHeader in header.SubCategories)
                    {
                        tableRow.Cells[colCount].AddParagraph().AddText(subHeader.Name);
                        tableRow.Cells[colCount].Format
                            .Alignment = ParagraphAlignment.Center;
                        colCount++;
                    }
                }
                cellHeight += matrix.HeaderFont.Size + vertPadding;
            }
            #endregion

            #region Print matrix body
            // Every side-axis entry except the last becomes a data row; the last entry is kept for
            // the closing row below, so SideAxis needs at least one entry.
            for (int row = 0; row < matrix.SideAxis.Length - 1; row++)
            {
                // Add a new row.
                tableRow = table.AddRow();
                CopyFont(matrix.BodyFont, tableRow.Format.Font);
                // The label cell overrides the row font with bold and gray shading.
                tableRow.Cells[0].Format.Font.Bold = true;
                tableRow.Cells[0].Shading.Color = new MigraDocCore.DocumentObjectModel.Color((uint)System.Drawing.Color.LightGray.ToArgb());

                tableRow.Cells[0].AddParagraph().AddText(matrix.SideAxis[row].Name);

                colCount = 1; // skip the TOP-LEFT cell

                foreach (AxisHeader header in matrix.TopAxis)
                {
                    // Check for subcategory
                    if (header.SubCategories != null)
                    {
                        // Data keys are Point(x, y): x is the zero-based data column (colCount -
                        // 1, not counting the label column) and y is the side-axis index. Example:
                        // the second data column of the first row reads Point(1, 0). A missing key
                        // throws KeyNotFoundException.
                        foreach (AxisHeader subCat in header.SubCategories)
                        {
                            // Setup cell for data
                            tableRow.Cells[colCount].AddParagraph()
                                .AddText(matrix.matrixData[new Point(colCount - 1, row)]);
                            tableRow.Cells[colCount].Format.Alignment = ParagraphAlignment.Center;
                            colCount++;
                        }
                    }
                    else
                    {
                        // Setup cell
                        tableRow.Cells[colCount].AddParagraph()
                            .AddText(matrix.matrixData[new Point(colCount - 1, row)]);
                        tableRow.Cells[colCount].Format.Alignment = ParagraphAlignment.Center;
                        colCount++;
                    }
                }
                cellHeight += matrix.BodyFont.Size + vertPadding;
            }
            #endregion

            #region Print matrix sum
            // Add a new row.
            tableRow = table.AddRow();
            CopyFont(matrix.BodyFont, tableRow.Format.Font);
            tableRow.Cells[0].Format.Font.Bold = true;
            tableRow.Cells[0].Shading.Color = new MigraDocCore.DocumentObjectModel.Color((uint)System.Drawing.Color.LightGray.ToArgb());

            // The closing row shows only the last side-axis label; its data cells are left empty.
            tableRow.Cells[0].AddParagraph().AddText(matrix.SideAxis[matrix.SideAxis.Length - 1].Name);
            cellHeight += matrix.BodyFont.Size + vertPadding;
            #endregion

            // Add the table to the parent cell.
            cell.Elements.Add(table);

            return cellHeight;
        }

        /// <summary>
        /// Places the chart picture in the cell and returns its expected height.
        /// </summary>
        private double DrawChart(Chart chart, MigraDocCore.DocumentObjectModel.Tables.Cell cell)
        {
            #region Determine image height
            // System.Drawing loads the file here only to read its pixel dimensions; MigraDoc loads
            // the same path again for drawing.
            System.Drawing.Image img = System.Drawing.Image.FromFile(chart.pathToImage);
            
            // Pixel sizes are scaled by 0.75; example: 800 by 600 pixels gives a width of 600 and
            // a height of 450.
            double ratio = 0.75;
            double width = img.Width * ratio;
            double height = img.Height * ratio;
            #endregion
            
            MigraDocCore.DocumentObjectModel.Shapes.Image image = new MigraDocCore.DocumentObjectModel.Shapes.Image { Source = ImageSource.FromFile(chart.pathToImage) };

            // if the image width exceeds cell's width, we'll need to shrink the image to fit the width.
            if (width > cell.Column.Width)
            {
                // A wider image is set to the column width, and its height is scaled by the same
                // factor: width 600 in a 400 point column gives 450 * 400 / 600 = 300.
                // LockAspectRatio makes MigraDoc derive the drawn height from the width. Narrower
                // images keep their own size.
                image.Width = cell.Column.Width;
                height = height * image.Width / width;
                image.LockAspectRatio = true;
            }

            cell.Elements.Add(image);
            return height;
        }

        /// <summary>
        /// Overlays text and pictures at given offsets inside a one-cell nested table and always
        /// returns 0, so a panel adds nothing to the height estimate.
        /// </summary>
        private double DrawPanel(Panel panel, MigraDocCore.DocumentObjectModel.Tables.Cell rootCell)
        {
            //height is useless in this case since everything is placed just like text, on top of the table.
            double height = 0;
            MigraDocCore.DocumentObjectModel.Tables.Table table 
                = new MigraDocCore.DocumentObjectModel.Tables.Table();
            // 1 column 1 row to fit the entire cell.
            table.AddColumn(rootCell.Column.Width);
            table.AddRow();
            // Every frame goes into this single cell.
            MigraDocCore.DocumentObjectModel.Tables.Cell cell = table[0, 0];

            // add the text (basically textFrames)
            foreach (TextOnPanel tEl in panel.textElements)
            {
                // Each text frame spans the column width and is anchored at the margin origin; the
                // element's X and Y become the left and top margins that offset its content.
                // panel.textElements must be non-null.
                TextFrame fr = cell.AddTextFrame();
                fr.Width = rootCell.Column.Width;
                fr.RelativeHorizontal = RelativeHorizontal.Margin;
                fr.RelativeVertical = RelativeVertical.Margin;
                fr.Left = 0;
                fr.Top = 0;

                fr.MarginLeft = tEl.xyPosition.X;
                fr.MarginTop = tEl.xyPosition.Y;

                Paragraph p = fr.AddParagraph();
                // A null font leaves the paragraph's default font, since CopyFont does nothing for
                // null.
                CopyFont(tEl.font, p.Format.Font);
                p.AddText(tEl.text);


            }

            // add the images (also basically textframes)
            foreach (Image iEl in panel.imageElements)
            {
                // Pictures use the same frame placement as text, with the image added inside the
                // frame; panel.imageElements must be non-null.
                TextFrame tf = cell.AddTextFrame();
                tf.Width = rootCell.Column.Width;
                tf.RelativeHorizontal = RelativeHorizontal.Margin;
                tf.RelativeVertical = RelativeVertical.Margin;
                tf.Left = 0;
                tf.Top = 0;

                tf.MarginLeft = iEl.xyPosition.X;
                tf.MarginTop = iEl.xyPosition.Y;
                tf.AddImage(ImageSource.FromFile(iEl.pathToImage));
            }

            rootCell.Elements.Add(table);
            return height;
        }

        /// <summary>
        /// Copies every style field onto the MigraDoc font; with a null source the destination
        /// keeps its current values.
        /// </summary>
        private void CopyFont(Font source, MigraDocCore.DocumentObjectModel.Font destination)
        {
            if (source != null)
            {
                destination.Name = source.Name;
                destination.Size = source.Size;
                destination.Bold = source.Bold;
                destination.Italic = source.Italic;
                // The bool maps to a single underline or none.
                destination.Underline = source.Underline ? Underline.Single : Underline.None;
                // System.Drawing colors are converted through their 32-bit ARGB value, so alpha
                // carries over.
                destination.Color = new MigraDocCore.DocumentObjectModel.Color((uint)source.Color.ToArgb());
            }

        }
    }
}
