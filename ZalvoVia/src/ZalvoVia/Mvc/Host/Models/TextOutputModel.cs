/*
 * Carries output mode, paging, grouping, search, drill, tile and chart settings as plain
 * auto-properties with no logic. Members use mixed casing, so their names must be matched exactly
 * by whatever binds or serializes them.
 */
using System;
using System.Web;
using TorveNor.Design.Report;
using TorveNor.Design.Report.Service.Comunication;

namespace ZalvoVia.Mvc.Host.Models
{
    public class TextOutputModel
    {
        public String id { get; set; }

        public string outputMode { get; set; }

        public String reportId { get; set; }

        public String folderId { get; set; }

        public bool showActionBar { get; set; }

        public bool showCellActionBar { get; set; }

        public int minPrimaryActions { get; set; }

        public int minSecondaryActions { get; set; }

        public String instanceID { get; set; }

        /// <summary>
        /// This is a plain string, unlike ReportViewerPartCompactModel, which holds a
        /// ReportViewContext object.
        /// </summary>
        public string reportViewContext { get; set; }

        public bool isDrill { get; set; }

        public string searchString { get; set; }

        public int columnToDisplay { get; set; }

        /// <summary>
        /// Nothing here bounds pageIndex or rowPerPage; unset, both are 0.
        /// </summary>
        public int pageIndex { get; set; }

        public int rowPerPage { get; set; }

        public bool usePaging { get; set; }

        /// <summary>
        /// TextOutputMobileModel computes its own GroupNo, using 0 for no matching tile and
        /// int.MaxValue for no default name. This property has no such handling and simply defaults
        /// to 0.
        /// </summary>
        public int groupNo { get; set; }

        public bool useMatrixAsSource { get; set; }

        public string reportSearchKey { get; set; }

        public bool isDrillForTile { get; set; }

        public string tileType { get; set; }

        public string TileID { get; set; }

        public string NoDataMessage { get; set; }

        public string groupingFields { get; set; }

        public bool isDrillDownLoaded { get; set; }
        public string ChartAvailableSeriesNames { get; set; }

        public ChartType ChartType { get; set; }
    }
}
