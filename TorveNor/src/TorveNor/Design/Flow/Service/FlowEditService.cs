/*
 * Answers questions about a flow's form steps for callers outside the flow. The flow comes from
 * storage through FlowEngine.GetFlow, or from the in-memory session map by session id. Each public
 * call checks the user context first and then reads the flow's steps. A form's display name is the
 * entity name of its stored registration, or the form id when there is none.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.Design.Flow.CoreSteps.Form;
using TorveNor.Design.Flow.Service.Execution;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Flow.Service
{
    /// <summary>
    /// The form steps of flows, which are reached from outside the flow (external form steps): of a stored flow, or of a
    /// flow held in an editing session by its session id.
    /// </summary>
    [AutoRegisterService("FlowEditService", typeof(IFlowEditService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class FlowEditService : IFlowEditService
    {
        /// <summary>
        /// Shared by all calls on the single service instance, hence the concurrent dictionary; it
        /// is keyed by flow session id.
        /// </summary>
        private readonly ConcurrentDictionary<string, Flow> sessions = new ConcurrentDictionary<string, Flow>();

        /// <summary>The step's form: its stored name, else its id.</summary>
        private static string GetStepName(FormStep step)
        {
            // A null FormId skips the lookup and gives a null name.
            ElementRegistration form = step.FormId == null ? null : new ORM<ElementRegistration>().Fetch(step.FormId);
            return form != null ? form.EntityName : step.FormId;
        }

        /// <summary>
        /// A step that is not a form step is an ArgumentException; a flow from a session has no id,
        /// so its FlowId is null.
        /// </summary>
        private static ExternalFormStepInfo GetInfo(string flowId, Flow flow, string stepId)
        {
            FormStep form = flow.GetStep(stepId).Step as FormStep;
            if (form == null)
                throw new ArgumentException(string.Format("step '{0}' of flow '{1}' is not a form step", stepId, flow.Name));
            return new ExternalFormStepInfo { FlowId = flowId, StepId = stepId, StepName = GetStepName(form) };
        }

        [RegisterUser]
        public ExternalFormStepInfo GetExternalFormStepInfoForFlowInSession(AbstractUserContext userContext, string flowSessionId, string stepId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            Flow flow;
            if (flowSessionId == null || !sessions.TryGetValue(flowSessionId, out flow))
                throw new ArgumentException("No flow session " + flowSessionId);
            return GetInfo(null, flow, stepId);
        }

        [RegisterUser]
        public ExternalFormStepInfo GetExternalFormStepInfoForFlow(AbstractUserContext userContext, string flowId, string stepId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            return GetInfo(flowId, FlowEngine.GetFlow(flowId), stepId);
        }

        [RegisterUser]
        public StepInfo[] GetAllExternalFormStepInfoForFlow(AbstractUserContext userContext, string flowId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // Unlike GetInfo, non-form steps are skipped rather than refused, and a flow without
            // steps gives an empty array.
            return (FlowEngine.GetFlow(flowId).Steps ?? new FlowStep[0]).Where(s => s.Step is FormStep)
                .Select(s => new StepInfo { StepId = s.StepId, StepName = GetStepName((FormStep)s.Step) }).ToArray();
        }
    }
}
