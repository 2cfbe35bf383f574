/*
 * Client proxy for IFlowExecutionService. Every method passes its arguments unchanged to the
 * operation of the same name through the inherited Call and returns the result, so it keeps no
 * state and adds no checks; each call follows the service's rules.
 */
using TorveNor.Design.Flow.Mapping;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Flow.Service.Execution
{
    public class FlowExecutionServiceClient : ServiceClient<IFlowExecutionService>
    {
        public DataDescription[] GetFlowInputs(AbstractUserContext userContext, string flowId) { return Call(s => s.GetFlowInputs(userContext, flowId)); }
        public FlowExecutionStateInstruction StartFlow(AbstractUserContext userContext, string flowId) { return Call(s => s.StartFlow(userContext, flowId)); }
        public FlowExecutionStateInstruction StartFlowWithTrackingId(AbstractUserContext userContext, string flowId, string flowTrackingId) { return Call(s => s.StartFlowWithTrackingId(userContext, flowId, flowTrackingId)); }
        public FlowExecutionStateInstruction StartFlowWithData(AbstractUserContext userContext, string flowId, DataPair[] data) { return Call(s => s.StartFlowWithData(userContext, flowId, data)); }
        public FlowExecutionStateInstruction StartFlowWithDataAndTrackingId(AbstractUserContext userContext, string flowId, DataPair[] data, string flowTrackingId) { return Call(s => s.StartFlowWithDataAndTrackingId(userContext, flowId, data, flowTrackingId)); }
        /// <summary>
        /// Values are taken by position, not by name, so their order must follow GetFlowInputs.
        /// </summary>
        public FlowExecutionStateInstruction StartFlowWithPositionalData(AbstractUserContext userContext, string flowId, DataPair[] data) { return Call(s => s.StartFlowWithPositionalData(userContext, flowId, data)); }
        /// <summary>
        /// Returns a FlowCompletedInstruction only; a flow that stops at a form makes the service
        /// throw.
        /// </summary>
        public FlowCompletedInstruction RunSyncFlowWithData(AbstractUserContext userContext, string flowId, DataPair[] data) { return Call(s => s.RunSyncFlowWithData(userContext, flowId, data)); }
        /// <summary>
        /// An empty stepTrackingId restarts at the flow's current step.
        /// </summary>
        public FlowExecutionStateInstruction RestartAtStep(AbstractUserContext userContext, string flowTrackingId, string stepTrackingId) { return Call(s => s.RestartAtStep(userContext, flowTrackingId, stepTrackingId)); }
        /// <summary>
        /// Returns the edit context id to pass to StartFlowWithEditingData or
        /// StartFlowWithEditingDataAndTrackingId once the inputs have been edited.
        /// </summary>
        public string RegisterContextProviderForInputs(AbstractUserContext userContext, string flowId) { return Call(s => s.RegisterContextProviderForInputs(userContext, flowId)); }
        public FlowExecutionStateInstruction StartFlowWithEditingData(AbstractUserContext userContext, string flowId, string contextId) { return Call(s => s.StartFlowWithEditingData(userContext, flowId, contextId)); }
        public FlowExecutionStateInstruction StartFlowWithEditingDataAndTrackingId(AbstractUserContext userContext, string flowId, string contextId, string flowTrackingId) { return Call(s => s.StartFlowWithEditingDataAndTrackingId(userContext, flowId, contextId, flowTrackingId)); }
        /// <summary>
        /// flowInputId names a stored inputs registration, not a flow.
        /// </summary>
        public FlowExecutionStateInstruction StartFlowFromStoredData(AbstractUserContext userContext, string flowInputId) { return Call(s => s.StartFlowFromStoredData(userContext, flowInputId)); }
    }
}
