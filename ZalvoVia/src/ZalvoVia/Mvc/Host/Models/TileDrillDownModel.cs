/*
 * Plain set of tile, report, folder, context, component, grouping and sort values.
 * ReportViewerPartCompactModel holds one through its TileDrillDownModel property.
 */
using System;
using System.Web;
using TorveNor.Design.Report;
using TorveNor.Design.Report.Service.Comunication;

namespace ZalvoVia.Mvc.Host.Models
{
    public class TileDrillDownModel
    {
        public String TileId { get; set; }

        public String TileName { get; set; }

        public String ReportId { get; set; }

        public String FolderId { get; set; }

        public String TileType { get; set; }

        public String ReportContextId { get; set; }

        public String ComponentId { get; set; }

        public String GroupingFields { get; set; }

        public string SortStyle { get; set; }
    }
}
