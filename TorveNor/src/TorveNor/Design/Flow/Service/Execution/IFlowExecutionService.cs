/*
 * WCF contract of the flow execution service. It reads a flow's declared inputs, starts a flow
 * from several sources of input data with or without a caller-chosen tracking id, and restarts a
 * running flow at one of its tracked form steps. Starts return either the next form to fill or the
 * flow's completion.
 */
using System.ServiceModel;
using TorveNor.Design.Flow.Mapping;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Flow.Service.Execution
{
    /// <summary>Starts stored flows and restarts running ones at a form step.</summary>
    [ServiceContract]
    public interface IFlowExecutionService
    {
        [OperationContract]
        DataDescription[] GetFlowInputs(AbstractUserContext userContext, string flowId);

        [OperationContract]
        FlowExecutionStateInstruction StartFlow(AbstractUserContext userContext, string flowId);

        /// <summary>
        /// A null tracking id makes the engine generate a GUID.
        /// </summary>
        [OperationContract]
        FlowExecutionStateInstruction StartFlowWithTrackingId(AbstractUserContext userContext, string flowId, string flowTrackingId);

        [OperationContract]
        FlowExecutionStateInstruction StartFlowWithData(AbstractUserContext userContext, string flowId, DataPair[] data);

        [OperationContract]
        FlowExecutionStateInstruction StartFlowWithDataAndTrackingId(AbstractUserContext userContext, string flowId, DataPair[] data, string flowTrackingId);

        /// <summary>
        /// Values are matched to the flow's inputs by position; a FolderId pair is kept by name.
        /// </summary>
        [OperationContract]
        FlowExecutionStateInstruction StartFlowWithPositionalData(AbstractUserContext userContext, string flowId, DataPair[] data);

        /// <summary>
        /// Either completes or fails: a flow that stops at a form is an error.
        /// </summary>
        [OperationContract]
        FlowCompletedInstruction RunSyncFlowWithData(AbstractUserContext userContext, string flowId, DataPair[] data);

        [OperationContract]
        FlowExecutionStateInstruction RestartAtStep(AbstractUserContext userContext, string flowTrackingId, string stepTrackingId);

        /// <summary>
        /// Returns an edit context id that StartFlowWithEditingData and its tracking-id variant
        /// take.
        /// </summary>
        [OperationContract]
        string RegisterContextProviderForInputs(AbstractUserContext userContext, string flowId);

        [OperationContract]
        FlowExecutionStateInstruction StartFlowWithEditingData(AbstractUserContext userContext, string flowId, string contextId);

        [OperationContract]
        FlowExecutionStateInstruction StartFlowWithEditingDataAndTrackingId(AbstractUserContext userContext, string flowId, string contextId, string flowTrackingId);

        [OperationContract]
        FlowExecutionStateInstruction StartFlowFromStoredData(AbstractUserContext userContext, string flowInputId);
    }
}
