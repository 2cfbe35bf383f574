/*
 * Holds what a compact tile view needs: the tile array, the sort style, and report, folder,
 * context and instance identifiers copied from a compact report viewer part model.
 */
using TorveNor.Design.Report.Tiles;

namespace ZalvoVia.Mvc.Host.Models
{
    public class CompactTileViewModel
    {
        public CompactTileViewModel()
        {

        }

        /// <summary>
        /// The part model's ContextId lands in ReportContextId, and a null part model throws here.
        /// </summary>
        public CompactTileViewModel(Tile[] tiles, string sortStyle, ReportViewerPartCompactModel reportViewerPartCompactModel)
        {
            this.Tiles = tiles;
            this.ReportId = reportViewerPartCompactModel.ReportId;
            this.FolderId = reportViewerPartCompactModel.FolderId;
            this.ReportContextId = reportViewerPartCompactModel.ContextId;
            this.InstanceId = reportViewerPartCompactModel.InstanceId;
            this.SortStyle = sortStyle;
        }

        public Tile[] Tiles { get; set; }
        public string ReportId { get; set; }
        public string FolderId { get; set; }
        public string ReportContextId { get; set; }
        public string InstanceId { get; set; }
        public string SortStyle { get; set; }
    }
}
