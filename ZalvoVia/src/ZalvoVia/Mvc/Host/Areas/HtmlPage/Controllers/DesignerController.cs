/*
 * Returns the columns of a report context as JSON by asking the shared report service on behalf of
 * the current user's context, with GET requests allowed so the column list can be fetched
 * directly.
 */
namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers {
    public class DesignerController : System.Web.Mvc.Controller
{
	
	  public System.Web.Mvc.ActionResult GetQuickAddColumnStep(System.String reportContextId, System.String addColumnCallBack)
	  {
	    TorveNor.Design.Report.Service.ReportServiceClient reportService = ZalvoVia.Mvc.Host.Helpers.ServiceHolder.ReportService;
	    TorveNor.Design.Report.Service.Comunication.ReportFieldInfo[] columns = reportService.GetColumnsForReport(ZalvoVia.Security.ContextHolder.GetCurrentUserContext(), reportContextId);
	    return new DecisionsJsonResult(){Data = columns, JsonRequestBehavior = System.Web.Mvc.JsonRequestBehavior.AllowGet};
	  }
	
	}

}
