/*
 * Serves the detail view for an external form step, loading the step information either from a
 * flow being edited in a session or from a saved flow, and rendering both through the shared
 * ExternalFormIntegrationDetail view.
 */
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Security;
using System.Web.Mvc;

namespace ZalvoVia.Mvc.Host.Controllers
{
    public class IntegrationController : Controller
    {
        public ActionResult ExternalFormStepIntegrationDetailDesignTime(string flowsessionID, string stepID)
        {
            ExternalFormStepInfo model = ServiceHolder
                .FlowEditService
                .GetExternalFormStepInfoForFlowInSession(ContextHolder.GetCurrentUserContext(), flowsessionID, stepID);

            // The view is named explicitly because this action's name differs from the view it
            // shares with ExternalFormIntegrationDetail.
            return this.View("ExternalFormIntegrationDetail", model);
        }

        public ActionResult ExternalFormIntegrationDetail(string flowID, string stepID)
        {
            ExternalFormStepInfo model = ServiceHolder
                .FlowEditService
                .GetExternalFormStepInfoForFlow(ContextHolder.GetCurrentUserContext(), flowID, stepID);

            return this.View("ExternalFormIntegrationDetail", model);
        }
    }
}
