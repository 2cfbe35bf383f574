/*
 * Registration model for running a report; it adds report, folder and component identifiers and an
 * ElementRegistration to the size handling of its base class.
 */
using TorveNor.ServiceLayer.Services.ConfigurationStorage;

namespace ZalvoVia.Mvc.Host.Models
{
    public class RunReportModel : ZalvoVia.MVC.Host.Models.Home.OpenElementRegistrationModel
    {
        public RunReportModel(string sizeX, string sizeY) : base(sizeX, sizeY)
        {
        }

        /// <summary>
        /// Sets Width and Height directly and turns Maximized off, whereas the string overload
        /// hands its sizes to the base constructor.
        /// </summary>
        public RunReportModel(double sizeX, double sizeY)
        {
            this.Width = sizeX;
            this.Height = sizeY;
            this.Maximized = false;
        }

        public bool IsOpenInDialog { get; set; }

        public string ReportId { get; set; }
        public string DefaultReportId { get; set; }
        public string FolderId { get; set; }
        public string ComponentId { get; set; }

        public string DefaultFolderId { get; set; }

        public ElementRegistration Report { get; set; }
    }
}
