using System;
using System.Linq;
using System.ServiceModel;
using TorveNor.Design.Flow.Service.Execution;
using TorveNor.ServiceLayer.Services.Assignments;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Form
{
    /// <summary>Shows and submits the form a running flow waits at, through the flow engine.</summary>
    [AutoRegisterService("FormService", typeof(IFormService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class FormService : IFormService
    {
        public static readonly FormService Instance = new FormService();

        public DataPair[] GetFormData(AbstractUserContext userContext, string flowTrackingId, string stepTrackingId)
        {
            return FlowEngine.GetFormData(flowTrackingId, stepTrackingId);
        }

        public FlowExecutionStateInstruction ProcessForm(AbstractUserContext userContext, string flowTrackingId, string stepTrackingId, string outcomePath, DataPair[] data)
        {
            FlowExecutionStateInstruction next = FlowEngine.ProcessForm(userContext, flowTrackingId, stepTrackingId, outcomePath, data);
            AssignmentService.Instance.Complete(stepTrackingId);
            return next;
        }

        public FlowExecutionStateInstruction GetCurrentInstructions(AbstractUserContext userContext, string flowTrackingId)
        {
            return FlowEngine.GetCurrentInstruction(flowTrackingId);
        }

        /// <summary>The user takes the form's assignment, so that no other account fills it.</summary>
        public void LockAssignedForm(AbstractUserContext userContext, string formForAssignmentId)
        {
            AssignmentService.Instance.Lock(userContext, formForAssignmentId);
        }

        /// <summary>Runs the stored flow to its end with the data; its answer is the first true/false value it ends with.</summary>
        public bool RunRuleOrFlow(AbstractUserContext userContext, string flowTrackingId, string ruleId, DataPair[] data)
        {
            DataPair answer = RunComplexRuleOrFlow(userContext, flowTrackingId, ruleId, data).FirstOrDefault(p => p.OutputValue is bool);
            if (answer == null)
                throw new InvalidOperationException(string.Format("flow '{0}' ended with no true/false value", ruleId));
            return (bool)answer.OutputValue;
        }

        /// <summary>Runs the stored flow to its end with the data (a form's data flow); its result is the data it ends with.</summary>
        public DataPair[] RunComplexRuleOrFlow(AbstractUserContext userContext, string flowTrackingId, string flowId, DataPair[] data)
        {
            return FlowExecutionService.Instance.RunSyncFlowWithData(userContext, flowId, data).ResultData ?? new DataPair[0];
        }
    }
}
