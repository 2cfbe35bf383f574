/*
 * Holds report, folder, instance, tile, chart and calendar values together as plain
 * auto-properties. There is no logic, validation or defaulting, so any combination of values can
 * be set, including contradictory ones.
 */
using System;
using System.Web;
using TorveNor.Design.Report;
using TorveNor.Design.Report.Service.Comunication;

namespace ZalvoVia.Mvc.Host.Models
{
    public class ReportDrillDownModel
    {
        public String ReportId { get; set; }

        public String FolderId { get; set; }

        public String InstanceId { get; set; }

        public String MatrixCellId { get; set; }

        public String TileId { get; set; }

        public String TileType { get; set; }

        public String TileName { get; set; }

        public String ReportSearchKey { get; set; }

        /// <summary>
        /// Unset booleans in this class read as false, not as an unknown state.
        /// </summary>
        public bool IsDrill { get; set; }
        
        public string DrillDownMode { get; set; }

        public string ComponentId { get; set; }

        public string GroupingFields { get; set; }

        public string SortStyle { get; set; }
        public string ChartId { get; set; }
        /// <summary>
        /// Nothing here links this flag to ChartId or MatrixCellId; each is set separately.
        /// </summary>
        public bool UseMatrixAsSource { get; set; }

        public string DrillDownFrom { get; set; }

        public string GridNavigationBehaviour { get; set; }

        public string ParentReportViewerInstanceId { get; set; }

        public bool IsDrillDownComplete { get; set; }

        /// <summary>
        /// DateTime is a value type, so an unset date reads as DateTime.MinValue instead of null.
        /// </summary>
        public DateTime CalendarStartDate { get; set; }

        public DateTime CalendarEndDate { get; set; }

        public string ChartAvailableSeriesNames { get; set; }

        /// <summary>
        /// When never assigned, this holds default(ChartType).
        /// </summary>
        public ChartType ChartType { get; set; }

        public string SeriesNames { get; set; }
    }
}
