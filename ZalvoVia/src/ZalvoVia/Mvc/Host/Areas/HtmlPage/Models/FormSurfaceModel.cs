/*
 * Carries what a form surface view needs for one flow run, including tracking and flow ids, the
 * current execution instruction, an instance id and flags for no form, auto-restart and hosting.
 */
using TorveNor.Design.Flow;
using TorveNor.Design.Flow.CoreSteps.Form;
using TorveNor.Design.Flow.Service.Execution;
using Decisions.Silverlight.UI.Forms;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    public sealed class FormSurfaceModel
    {
        public string FlowTrackingId { get; set; }

        public string FlowStepTrackingId { get; set; }

        public FlowExecutionStateInstruction Instruction { get; set; }

        public string FlowId { get; set; }

        public bool FlowHasNoForm { get; set; }

        public bool AutoRestartOnComplete { get; set; }

        public bool IsFormHosted { get; set; }

        public string InstanceID { get; set; }
    }
}
