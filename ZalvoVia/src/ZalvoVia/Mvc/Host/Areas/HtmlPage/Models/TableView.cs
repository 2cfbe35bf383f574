/*
 * Turns a table template and a set of named data values into a TableGrid of sized rows, columns
 * and styled cell views. BuildTableLayout first calls BuildLayoutElements, which places each
 * template cell that has items. That pass hides cells whose merge fields found no data by setting
 * their position to -1, shifts neighbours into the gaps and works out spans. The grid size then
 * comes from the highest remaining positions, and each placed cell becomes a TableCellView whose
 * text and image children come from the builders below. Every data lookup goes through GetValue,
 * which matches names without regard to case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using TorveNor.Design.Report;
using TorveNor.Design.Report.Matrix.IntersectionTemplate;
using System.Drawing;
using TorveNor.Utilities;
using TorveNor.ServiceLayer.Services.ContextData;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    public partial class TableView
    {

        #region TableGrid layout
        /// <summary>
        /// Rows and columns run from 0 up to the highest placed position, so cells moved to -1 by
        /// the layout pass never match a slot and are left out; cells that end with no children are
        /// dropped too.
        /// </summary>
        public TableGrid BuildTableLayout(DataPair[] dataSource, TableTemplate tableTemplate)
        {
            List<TableCellLayoutInfo> layoutElements = BuildLayoutElements(dataSource, tableTemplate);

            TableGrid panelTable = new TableGrid();
            Thickness defaultCellPadding = new Thickness(tableTemplate.PaddingLeft, tableTemplate.PaddingTop, tableTemplate.PaddingRight, tableTemplate.PaddingBottom);

            // Draw table
            int rowCount = layoutElements.Count > 0 ? layoutElements.Max(element => element.Row) + 1 : 0;
            // Each count is the highest placed index plus one, e.g. highest column 2 gives 3
            // columns; with no layout cells both are 0 and an empty grid is returned.
            int columnCount = layoutElements.Count > 0 ? layoutElements.Max(element => element.Column) + 1 : 0;
            // Each column defaults to Auto sizing; a ConfiguredColumns entry with the same Index
            // and a Width replaces it with that width, and a null ConfiguredColumns counts as no
            // entries.
            for (int column = 0; column < columnCount; column++)
            {
                GridLength defaultColumnDefinition = new GridLength(1.0, GridUnitType.Auto);
                TableSlotInfo slotInfo = (tableTemplate.ConfiguredColumns ?? new TableSlotInfo[0]).FirstOrDefault(item => item.Index == column);
                if (slotInfo != null && slotInfo.Width.HasValue)
                    defaultColumnDefinition = new GridLength(slotInfo.Width);

                panelTable.ColumnDefinitions.Add(defaultColumnDefinition);
            }
            
            // Rows follow the same rule, using ConfiguredRows and Height.
            for (int row = 0; row < rowCount; row++)
            {
                GridLength defaultRowDefinition = new GridLength(1.0, GridUnitType.Auto);
                TableSlotInfo slotInfo = (tableTemplate.ConfiguredRows ?? new TableSlotInfo[0]).FirstOrDefault(item => item.Index == row);
                if (slotInfo != null && slotInfo.Height.HasValue)
                    defaultRowDefinition = new GridLength(slotInfo.Height.GetValueOrDefault());

                panelTable.RowDefinitions.Add(defaultRowDefinition);

                // Padding is only added between cells: Top from the second row on and Bottom
                // before the last row, so the table's outer top and bottom edges get none; this
                // one struct is reused through the column loop below.
                Thickness cellPadding = new Thickness(0);
                if (row > 0)
                    cellPadding.Top = tableTemplate.PaddingTop;
                if (row < rowCount - 1)
                    cellPadding.Bottom = tableTemplate.PaddingBottom;

                for (int column = 0; column < columnCount; column++)
                {
                    // Left padding applies from the second column on, and the value set here stays
                    // in cellPadding for the later columns of this row.
                    if (column > 0)
                        cellPadding.Left = tableTemplate.PaddingLeft;
                    if (column < columnCount - 1)
                        cellPadding.Right = tableTemplate.PaddingRight;

                    // Only a cell whose current position is exactly this slot is rendered; a
                    // spanning cell is found at its top-left slot.
                    TableCellLayoutInfo layoutElement = layoutElements.FirstOrDefault(item => item.Row == row && item.Column == column);
                    if (layoutElement != null)
                    {
                        TableCellView cellViewElement = BuildTableCellView(layoutElement, dataSource, cellPadding);
                        // A cell whose templates all gave null children, such as a field with no
                        // value and no NullString, is not added.
                        if (cellViewElement.ItemsCount > 0)
                        {
                            panelTable.Children.Add(cellViewElement);
                        }
                    }
                }
            }

            return panelTable;
        }

        /// <summary>
        /// Copies position and span, applies the cell style, then builds one child per data
        /// template; a span of 0 or 1 (Collapse sets 0) is left unset on the view.
        /// </summary>
        private TableCellView BuildTableCellView(TableCellLayoutInfo layoutElement, DataPair[] dataSource, Thickness cellPadding)
        {
            TableCellView cellContainer = new TableCellView();

            cellContainer.Row = layoutElement.Row;
            cellContainer.Column = layoutElement.Column;
            if (layoutElement.RowSpan > 1)
                cellContainer.RowSpan = layoutElement.RowSpan;
            if (layoutElement.ColumnSpan > 1)
                cellContainer.ColumnSpan = layoutElement.ColumnSpan;

            // Without its own style the cell uses the default from CellTemplateStyleUtils.
            CellTemplateStyle cellStyle = layoutElement.Style ??
                    CellTemplateStyleUtils.GetDefaultTemplateStyle();

            // The margin adds table padding to the style's own margin, e.g. left padding 4 plus
            // MarginLeft 2 gives a left margin of 6.
            cellContainer.Margin = new Thickness(cellPadding.Left + cellStyle.MarginLeft,
                cellPadding.Top + cellStyle.MarginTop, cellPadding.Right + cellStyle.MarginRight,
                cellPadding.Bottom + cellStyle.MarginBottom);

            // Background and border are only set when the style's flags are on, and a border
            // always gets a thickness of 1.
            cellContainer.Background = cellStyle.HasBackground ? cellStyle.Background : null;
            cellContainer.BorderBrush = cellStyle.HasBorder ? cellStyle.Border : null;
            if (cellContainer.BorderBrush != null)
                cellContainer.BorderThickness = new Thickness(1);

            cellContainer.HorizontalContentAlignment = cellStyle.HorizontalAlignment;

            // Width and Height stay unset unless the style gives them.
            if (cellStyle.Width.HasValue)
                cellContainer.Width = cellStyle.Width.GetValueOrDefault();
            if (cellStyle.Height.HasValue)
                cellContainer.Height = cellStyle.Height.GetValueOrDefault();
            // Text attributes are set on the cell here and again on each text child in
            // BuildCellTextElement.
            if (cellStyle.TextAttributes != null)
            {
                cellContainer.Foreground = cellStyle.TextAttributes.LabelColor;
                cellContainer.Foreground = cellStyle.TextAttributes.LabelColor;
                cellContainer.FontFamilyName = cellStyle.TextAttributes.FontFamily;
                cellContainer.FontSize = cellStyle.TextAttributes.FontSize;
                cellContainer.FontWeight = cellStyle.TextAttributes.IsBold ? FontWeights.Bold : FontWeights.Normal;
                cellContainer.FontStyle = cellStyle.TextAttributes.IsItalic ? FontStyle.Italic : FontStyle.Regular;
            }


            // Each template becomes a child through BuildCellDataTemplateElement; null results are
            // skipped, so a cell can end with no children.
            foreach (CellDataTemplate dataTemplate in layoutElement.CellDataTemplateList)
            {
                //add CellDataTemplate into cell view model.
                object cellChild = BuildCellDataTemplateElement(dataTemplate, dataSource);
                if (cellChild != null)
                {
                    cellContainer.AddChildren(cellChild);
                }
            }
            return cellContainer;
        }

        /// <summary>
        /// A null or empty format falls back to "{0}", the value's plain string; otherwise the
        /// value fills placeholder 0, e.g. "{0:N2}" with 3.5 gives "3.50" in a culture using a dot.
        /// String.Format throws a FormatException on a malformed format.
        /// </summary>
        private static string GetFormatedText(string format, object value)
        {
            if (String.IsNullOrEmpty(format))
                format = "{0}";
            return String.Format(format, value);
        }

        /// <summary>
        /// Builds a styled text child holding the template's fixed Text, without reading any data
        /// value.
        /// </summary>
        private object BuildTextElement(CellTextTemplate template, DataPair[] dataSource)
        {
            object cellTextElement = null;
            TableCellTextElement cellText = BuildCellTextElement(template);
            if (cellText != null)
                cellText.Text = template.Text;

            cellTextElement = cellText;


            return cellTextElement;
        }

        private object BuildDataElement(CellFieldTemplate template, DataPair[] dataSource)
        {
            object cellDataElement = null;

            // A null data source is treated as empty, so the lookup then returns null.
            object val = GetValue(dataSource ?? new DataPair[0], template.FieldName);
            // The value is formatted once with the template's StringFormat, so braces in the
            // result are kept as text.
            string txt = val == null ? template.NullString : GetFormatedText(template.StringFormat, val);
            // With no value and a null NullString no child is built, and the null result is
            // skipped by the caller.
            if (txt != null)
            {
                TableCellTextElement cellData = BuildCellTextElement(template);
                if (cellData != null)
                    cellData.Text = txt;

                cellDataElement = cellData;
            }
            return cellDataElement;
        }

        /// <summary>
        /// Accepts two value shapes: a string starting with the "__IMAGEDATA:" marker, or a
        /// ReportImageData object; any other value, including a missing one, gives null.
        /// </summary>
        private SilverImage BuildImageElement(CellImageTemplate template, DataPair[] dataSource)
        {
            object val = GetValue(dataSource ?? new DataPair[0], template.FieldName);
            if (val is string && val != null && ((string)val).StartsWith("__IMAGEDATA:"))
            {
                // After the marker the parts are split on "|:|" as URL, width and height, e.g.
                // "__IMAGEDATA:pic.png|:|120|:|80" gives URL pic.png, width 120 and height 80;
                // StringSplitOptions.None keeps empty parts so positions stay fixed.
                string[] values = ((string)val).Substring("__IMAGEDATA:".Length).Split(new string[] { "|:|" }, StringSplitOptions.None);
                var image = new SilverImage();
                image.ImageStretch = Stretch.UniformToFill;
                double size;
                // Each size falls back from a positive parsed value to a positive template
                // default, then to 75.
                if (values.Length >= 2 && double.TryParse(values[1].Trim(), out size) && size > 0)
                    image.Width = size;
                else if (template.DefaultWidth > 0)
                    image.Width = template.DefaultWidth;
                else
                    image.Width = 75.0;

                if (values.Length >= 3 && double.TryParse(values[2].Trim(), out size) && size > 0)
                    image.Height = size;
                else if (template.DefaultHeight > 0)
                    image.Height = template.DefaultHeight;
                else
                    image.Height = 75.0;

                // The URL is only taken when at least one separator is present, so a bare
                // "__IMAGEDATA:pic.png" yields an image without ImageUrl.
                var imageUrl = (values.Length >= 2 ? values[0] : string.Empty).Trim();
                if (!String.IsNullOrWhiteSpace(imageUrl))
                    image.ImageUrl = imageUrl;
                return image;
            }
            else if (val is ReportImageData && val != null)
            {
                var reportImage = (ReportImageData)val;                
                var image = new SilverImage();
                image.ImageStretch = Stretch.UniformToFill;
                // Same fallback chain as the string form: the object's positive size, then the
                // template default, then 75.
                if (reportImage.Width > 0)
                    image.Width = reportImage.Width;
                else if (template.DefaultWidth > 0)
                    image.Width = template.DefaultWidth;
                else
                    image.Width = 75.0;

                if (reportImage.Height > 0)
                    image.Height = reportImage.Height;
                else if (template.DefaultHeight > 0)
                    image.Height = template.DefaultHeight;
                else
                    image.Height = 75.0;

                // Blank URLs are not copied, leaving ImageUrl at its default.
                if (!String.IsNullOrWhiteSpace(reportImage.ImageUrl))
                    image.ImageUrl = reportImage.ImageUrl;
                return image;
            }

            return null;
        }

        /// <summary>
        /// Applies a data template's style to a new text element; the result is never null, so the
        /// callers' null checks always pass.
        /// </summary>
        private TableCellTextElement BuildCellTextElement(CellDataTemplate template)
        {
            TableCellTextElement cellTextElement = new TableCellTextElement();

            CellTemplateStyle cellStyle = template.Style;
            if (cellStyle == null)
            {
                cellStyle = CellTemplateStyleUtils.GetDefaultTemplateStyle();
            }

            cellTextElement.Background = cellStyle.HasBackground ? cellStyle.Background : null;
            cellTextElement.BorderBrush = cellStyle.HasBorder ? cellStyle.Border : null;
            if (cellTextElement.BorderBrush != null)
                cellTextElement.BorderThickness = new Thickness(1);

            cellTextElement.HorizontalContentAlignment = cellStyle.HorizontalAlignment;
            cellTextElement.VerticalContentAlignment = cellStyle.VerticalAlignment;

            // Only Wrap is kept; every other wrapping value becomes NoWrap.
            cellTextElement.TextWrapping = cellStyle.TextWrapping == TorveNor.Design.Report.TextWrapping.Wrap
                ? TorveNor.Design.Report.TextWrapping.Wrap : TorveNor.Design.Report.TextWrapping.NoWrap;

            if (cellStyle.Width.HasValue)
                cellTextElement.Width = cellStyle.Width.GetValueOrDefault();
            if (cellStyle.Height.HasValue)
                cellTextElement.Height = cellStyle.Height.GetValueOrDefault();
            // Colour, font, underline and TextMaxChars are only set when the style has
            // TextAttributes; FontStyle and TextDecorations are stored as strings, with "normal"
            // and "none" when the flag is off.
            if (cellStyle.TextAttributes != null)
            {
                cellTextElement.Foreground = cellStyle.TextAttributes.LabelColor;
                cellTextElement.FontFamilyName = cellStyle.TextAttributes.FontFamily;
                cellTextElement.FontSize = cellStyle.TextAttributes.FontSize;
                cellTextElement.FontWeight = cellStyle.TextAttributes.IsBold ? FontWeights.Bold : FontWeights.Normal;
                cellTextElement.FontStyle = cellStyle.TextAttributes.IsItalic ? FontStyle.Italic.ToString() : "normal";
                cellTextElement.TextDecorations = cellStyle.TextAttributes.IsUnderlined ? TextDecorations.Underline.ToString() : "none";
                // A null TextMaxChars becomes 0.
                cellTextElement.TextMaxChars = cellStyle.TextMaxChars ?? 0;
            }

            return cellTextElement;
        }

        #endregion


        #region TableCellLayoutInfo
        /// <summary>
        /// Builds one layout entry per template cell that has items, then edits positions in three
        /// passes: null-value merging, consumed rows and columns, and span calculation. A position
        /// of -1 marks a hidden cell, and maxRow and maxColumn are taken from template positions
        /// before any shift.
        /// </summary>
        private List<TableCellLayoutInfo> BuildLayoutElements(DataPair[] data, TableTemplate tableTemplate)
        {
            List<TableCellLayoutInfo> layoutElements = new List<TableCellLayoutInfo>();

            CellTemplate[] cellTemplates = tableTemplate.Cells ?? new CellTemplate[0];

            int maxRow = 0;
            int maxColumn = 0;

            foreach (CellTemplate cellTemplate in cellTemplates)
            {
                // Cells without items are skipped and do not count toward maxRow or maxColumn.
                if (ArrayUtilities.IsEmpty(cellTemplate.Items))
                    continue;

                maxRow = Math.Max(maxRow, cellTemplate.Row);
                maxColumn = Math.Max(maxColumn, cellTemplate.Column);

                TableCellLayoutInfo layoutInfo = new TableCellLayoutInfo(cellTemplate);
                // UseMergeData is set when any item is a field template, and HasValue when any
                // such field finds a non-null value, e.g. a cell with two fields where only one is
                // present still has a value.
                foreach (CellDataTemplate item in layoutInfo.CellDataTemplateList)
                {
                    layoutInfo.UseMergeData |= item is CellFieldDataTemplate;
                    if (item is CellFieldDataTemplate)
                    {
                        object value = this.GetValue(data ?? new DataPair[0], ((CellFieldDataTemplate)item).FieldName);
                        layoutInfo.HasValue |= value != null;
                    }
                }

                layoutElements.Add(layoutInfo);
            }

            // The array holds the same objects as layoutElements, so positions changed in one pass
            // are seen by later lookups.
            TableCellLayoutInfo[] layoutInfos = layoutElements.ToArray();

            // merge cells
            foreach (TableCellLayoutInfo layoutInfo in layoutInfos)
            {
                // A cell that uses merge data but found no value is hidden unless its behaviour is
                // Consume, in which case it keeps its slot.
                if (layoutInfo.NullValueBehavior != CellBehavior.Consume
                    && layoutInfo.UseMergeData && !layoutInfo.HasValue)
                {
                    // PushRight moves each later cell in the same row one column left, e.g. with
                    // cells at columns 0, 1 and 2 and column 0 empty they end at -1, 0 and 1;
                    // columns are walked in increasing order so a moved cell is not found again.
                    if (layoutInfo.NullValueBehavior == CellBehavior.PushRight)
                    {
                        for (int index = layoutInfo.Column + 1; index <= maxColumn; index++)
                        {
                            TableCellLayoutInfo cellCorresponding = layoutElements.FirstOrDefault(item => item.Row == layoutInfo.Row && item.Column == index);
                            if (cellCorresponding != null)
                                cellCorresponding.Column -= 1;
                        }
                    }
                    else if (layoutInfo.NullValueBehavior == CellBehavior.PushDown)
                    {
                        // PushDown does the same within the column, moving each lower cell up one
                        // row.
                        for (int index = layoutInfo.Row + 1; index <= maxRow; index++)
                        {
                            TableCellLayoutInfo cellCorresponding = layoutElements.FirstOrDefault(item => item.Row == index && item.Column == layoutInfo.Column);
                            if (cellCorresponding != null)
                                cellCorresponding.Row -= 1;
                        }
                    }
                    // Setting both coordinates to -1 keeps the cell out of every later slot match.
                    layoutInfo.Row = layoutInfo.Column = -1;
                }
            }

            // A configured row with Consume is hidden as a whole only if every cell in it uses
            // merge data and has no value, so one filled or static cell keeps the row; rows are
            // matched on positions after the shifts above.
            TableSlotInfo[] slotInfos = tableTemplate.ConfiguredRows ?? new TableSlotInfo[0];
            foreach (TableSlotInfo slotInfo in slotInfos)
            {
                if (slotInfo.NullValueBehavior == TableSlotBehavior.Consume)
                {
                    bool canMerge = true;
                    foreach (TableCellLayoutInfo layoutInfo in layoutElements.Where(item => item.Row == slotInfo.Index))
                    {
                        canMerge &= layoutInfo.UseMergeData && !layoutInfo.HasValue;
                        if (!canMerge)
                            break;
                    }
                    if (canMerge)
                    {
                        foreach (TableCellLayoutInfo layoutInfo in layoutElements.Where(item => item.Row == slotInfo.Index))
                            layoutInfo.Row = layoutInfo.Column = -1;
                    }
                }
            }
            // Columns follow the same Consume rule using ConfiguredColumns.
            slotInfos = tableTemplate.ConfiguredColumns ?? new TableSlotInfo[0];
            foreach (TableSlotInfo slotInfo in slotInfos)
            {
                if (slotInfo.NullValueBehavior == TableSlotBehavior.Consume)
                {
                    bool canMerge = true;
                    foreach (TableCellLayoutInfo layoutInfo in layoutElements.Where(item => item.Column == slotInfo.Index))
                    {
                        canMerge &= layoutInfo.UseMergeData && !layoutInfo.HasValue;
                        if (!canMerge)
                            break;
                    }
                    if (canMerge)
                    {
                        foreach (TableCellLayoutInfo layoutInfo in layoutElements.Where(item => item.Column == slotInfo.Index))
                            layoutInfo.Row = layoutInfo.Column = -1;
                    }
                }
            }

            // cross cells layout calculation
            foreach (TableCellLayoutInfo layoutInfo in layoutInfos)
            {
                // Collapse sets ColumnSpan to 0, which BuildTableCellView leaves unset.
                if (layoutInfo.ColumnSpanBehavior == SpanBehavior.Collapse)
                    layoutInfo.ColumnSpan = 0;
                else if (layoutInfo.ColumnSpanBehavior == SpanBehavior.Consume)
                {
                    // Consume keeps the configured span and hides the row's cells it covers by
                    // setting their Column to -1, e.g. column 1 with span 2 hides the cell at
                    // column 2.
                    foreach (TableCellLayoutInfo item in layoutElements.Where(item => item.Row == layoutInfo.Row
                        && (item.Column > layoutInfo.Column && item.Column < layoutInfo.Column + layoutInfo.ColumnSpan)))
                        item.Column = -1;
                }
                else if (layoutInfo.ColumnSpanBehavior == SpanBehavior.Stretch)
                {
                    // Stretch spans to the last template column and hides every later cell in the
                    // row, e.g. column 1 with maxColumn 3 gives span 3.
                    layoutInfo.ColumnSpan = maxColumn - layoutInfo.Column + 1;
                    foreach (TableCellLayoutInfo item in layoutElements.Where(item => item.Row == layoutInfo.Row && item.Column > layoutInfo.Column))
                        item.Column = -1;
                }
                else if (layoutInfo.ColumnSpanBehavior == SpanBehavior.Span)
                {
                    // Span reaches up to the next cell to the right that has templates, e.g.
                    // column 0 with the next filled cell at column 2 gives span 2; with none it
                    // runs to the last column, and cells in between are not hidden here.
                    TableCellLayoutInfo nextItem = layoutElements.Where(item => item.Row == layoutInfo.Row
                        && (item.Column > layoutInfo.Column && item.CellDataTemplateList.Count > 0)).OrderBy(item => item.Column).FirstOrDefault();
                    if (nextItem == null)
                        layoutInfo.ColumnSpan = maxColumn - layoutInfo.Column + 1;
                    else
                        layoutInfo.ColumnSpan = nextItem.Column - layoutInfo.Column;
                }

                // Row spans follow the same four rules down the column: Collapse sets 0, Consume
                // hides covered rows, Stretch runs to maxRow and Span stops at the next filled
                // cell below.
                if (layoutInfo.RowSpanBehavior == SpanBehavior.Collapse)
                    layoutInfo.RowSpan = 0;
                else if (layoutInfo.RowSpanBehavior == SpanBehavior.Consume)
                {
                    foreach (TableCellLayoutInfo item in layoutElements.Where(item => item.Column == layoutInfo.Column
                        && (item.Row > layoutInfo.Row && item.Row < layoutInfo.Row + layoutInfo.RowSpan)))
                        item.Row = -1;
                }
                else if (layoutInfo.RowSpanBehavior == SpanBehavior.Stretch)
                {
                    // For example row 1 with maxRow 4 gives RowSpan 4.
                    layoutInfo.RowSpan = maxRow - layoutInfo.Row + 1;
                    foreach (TableCellLayoutInfo item in layoutElements.Where(item => item.Column == layoutInfo.Column && item.Row > layoutInfo.Row))
                        item.Row = -1;
                }
                else if (layoutInfo.RowSpanBehavior == SpanBehavior.Span)
                {
                    // For example a cell in row 1 with the next filled cell at row 3 gets RowSpan
                    // 2.
                    TableCellLayoutInfo nextItem = layoutElements.Where(item => item.Column == layoutInfo.Column
                        && (item.Row > layoutInfo.Row && item.CellDataTemplateList.Count > 0)).OrderBy(item => item.Row).FirstOrDefault();
                    if (nextItem == null)
                        layoutInfo.RowSpan = maxRow - layoutInfo.Row + 1;
                    else
                        layoutInfo.RowSpan = nextItem.Row - layoutInfo.Row;
                }
            }

            return layoutElements;
        }
        #endregion
        /// <summary>
        /// Returns the OutputValue of the first pair whose Name matches under ordinal
        /// case-insensitive comparison, e.g. "name" finds "Name"; a missing name gives null and
        /// later duplicates are ignored. The data must not be null, so callers pass an empty array
        /// instead.
        /// </summary>
        private object GetValue(IEnumerable<DataPair> data, string propertyName)
        {
            DataPair result = data.FirstOrDefault(item => String.Compare(item.Name, propertyName, StringComparison.OrdinalIgnoreCase) == 0);
            return result != null ? result.OutputValue : null;
        }
    }
}
