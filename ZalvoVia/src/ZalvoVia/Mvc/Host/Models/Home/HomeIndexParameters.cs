/*
 * Holds the values a home page request can carry: which page, assignment, flow or folder to show,
 * tracking ids, display location, optional chrome setting, and a requested size.
 */
using Welnotec.Core;
using ZalvoVia.Mvc.Host.Models;

namespace ZalvoVia.MVC.Host.Models.Home
{
    public class HomeIndexParameters
    {
        public string PageName { get; set; }
        public bool RunActionsInNewWindow { get; set; }
        public string AssignmentId { get; set; }
        public string FlowId { get; set; }
        public string FlowTrackingId { get; set; }
        public string StepTrackingId { get; set; }
        public string RuleId { get; set; }
        public string FolderId { get; set; }
        public DisplayLocation Location { get; set; }
        /// <summary>
        /// Nullable, so a request that omits it can be told apart from any explicit setting.
        /// </summary>
        public ChromeSetting? Chrome { get; set; }
        /// <summary>
        /// Kept as strings, the same form the OpenElementRegistrationModel sized constructor takes.
        /// </summary>
        public string SizeX { get; set; }
        public string SizeY { get; set; }
    }
}
