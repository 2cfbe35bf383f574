/*
 * Holds a table's column and row sizes and the positioned cell views that
 * TableView.BuildTableLayout fills in.
 */
using ZalvoVia.MVC.Host.Models;
using System.Collections.Generic;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    public class TableGrid
    {
        public List<GridLength> ColumnDefinitions = new List<GridLength>();
        public List<GridLength> RowDefinitions = new List<GridLength>();

        public List<TableCellView> Children = new List<TableCellView>();
    }
}
