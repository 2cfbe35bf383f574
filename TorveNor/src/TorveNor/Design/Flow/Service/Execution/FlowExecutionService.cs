using System;
using System.Collections.Generic;
using System.ServiceModel;
using TorveNor.Design.Flow.Mapping;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Flow.Service.Execution
{
    /// <summary>The flow engine as a service: starts stored flows with their inputs and restarts running ones.</summary>
    [AutoRegisterService("FlowExecutionService", typeof(IFlowExecutionService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class FlowExecutionService : IFlowExecutionService
    {
        public static readonly FlowExecutionService Instance = new FlowExecutionService();

        public DataDescription[] GetFlowInputs(AbstractUserContext userContext, string flowId)
        {
            return FlowEngine.GetFlow(flowId).InputData ?? new DataDescription[0];
        }

        public FlowExecutionStateInstruction StartFlow(AbstractUserContext userContext, string flowId)
        {
            return FlowEngine.Start(flowId, new Dictionary<string, object>(), null);
        }

        public FlowExecutionStateInstruction StartFlowWithTrackingId(AbstractUserContext userContext, string flowId, string flowTrackingId)
        {
            return FlowEngine.Start(flowId, new Dictionary<string, object>(), flowTrackingId);
        }

        public FlowExecutionStateInstruction StartFlowWithData(AbstractUserContext userContext, string flowId, DataPair[] data)
        {
            return FlowEngine.Start(flowId, FlowEngine.ToDictionary(data), null);
        }

        public FlowExecutionStateInstruction StartFlowWithDataAndTrackingId(AbstractUserContext userContext, string flowId, DataPair[] data, string flowTrackingId)
        {
            return FlowEngine.Start(flowId, FlowEngine.ToDictionary(data), flowTrackingId);
        }

        /// <summary>The values are the flow's inputs in their order, whatever their names.</summary>
        public FlowExecutionStateInstruction StartFlowWithPositionalData(AbstractUserContext userContext, string flowId, DataPair[] data)
        {
            DataDescription[] inputs = GetFlowInputs(userContext, flowId);
            Dictionary<string, object> values = new Dictionary<string, object>();
            for (int i = 0; i < inputs.Length && i < (data ?? new DataPair[0]).Length; i++)
                values[inputs[i].Name] = data[i].OutputValue;
            return FlowEngine.Start(flowId, values, null);
        }

        /// <summary>Runs the flow to its end; a flow that stops at a form is an error here.</summary>
        public FlowCompletedInstruction RunSyncFlowWithData(AbstractUserContext userContext, string flowId, DataPair[] data)
        {
            FlowCompletedInstruction completed = StartFlowWithData(userContext, flowId, data) as FlowCompletedInstruction;
            if (completed == null)
                throw new InvalidOperationException(string.Format("flow '{0}' stopped at a form; it cannot run synchronously", flowId));
            return completed;
        }

        public FlowExecutionStateInstruction RestartAtStep(AbstractUserContext userContext, string flowTrackingId, string stepTrackingId)
        {
            return FlowEngine.RestartAtStep(flowTrackingId, stepTrackingId);
        }
    }
}
