/*
 * Groups a ReportViewModel with the typed component model for a ReportViewerPart, a drill flag and
 * a string of ids.
 */
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using Welnotec.Components.Page.ReportViewer;
using System;

namespace ZalvoVia.Mvc.Host.Models
{
    public class ReportViewerPartModel
    {
        public ReportViewModel ReportViewModel { get; set; }

        public TypedSilverlightComponentModel<ReportViewerPart> ReportViewerPart { get; set; }

        public Boolean IsDrill { get; set; }

        public String  Ids { get; set; }

    }
}
