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
        public FlowExecutionStateInstruction StartFlowWithPositionalData(AbstractUserContext userContext, string flowId, DataPair[] data) { return Call(s => s.StartFlowWithPositionalData(userContext, flowId, data)); }
        public FlowCompletedInstruction RunSyncFlowWithData(AbstractUserContext userContext, string flowId, DataPair[] data) { return Call(s => s.RunSyncFlowWithData(userContext, flowId, data)); }
        public FlowExecutionStateInstruction RestartAtStep(AbstractUserContext userContext, string flowTrackingId, string stepTrackingId) { return Call(s => s.RestartAtStep(userContext, flowTrackingId, stepTrackingId)); }
    }
}
