using TorveNor.Design.Report;
using TorveNor.Design.Report.Service.Comunication;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    /// <summary>
    /// Merge data loader for report images.
    /// </summary>
    public class ReportImagesDataLoader : ReportFieldsCalcMergeDataLoader
    {
        /// <summary>
        /// Creates a new instance of <see cref="ReportImagesDataLoader"/> class.
        /// </summary>
        /// <param name="context">Report context.</param>
        public ReportImagesDataLoader(DesignReportContext context) : base(context)
        {
            // Only inline fields whose native type is ReportImageData are returned by
            // LoadCalculateData, so this loader lists image fields only.
            RestrictTypes = true;
            AllowedTypes = new[] { typeof(ReportImageData).FullName };
        }
    }
}
