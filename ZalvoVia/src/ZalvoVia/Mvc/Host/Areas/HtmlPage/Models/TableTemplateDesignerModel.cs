using TorveNor.Design.Report.Matrix.IntersectionTemplate;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    /// <summary>
    /// Model for table template data.
    /// </summary>
    public class TableTemplateDesignerModel
    {
        /// <summary>
        /// Table template value.
        /// </summary>
        public TableTemplate TableTemplate { get; set; }
        
        /// <summary>
        /// Merge data loader for table cells.
        /// </summary>
        public IMergeDataLoader DataLoader { get; set; }
        
        /// <summary>
        /// Merge data loader for table images.
        /// </summary>
        public IMergeDataLoader ImagesDataLoader { get; set; }
    }
}
