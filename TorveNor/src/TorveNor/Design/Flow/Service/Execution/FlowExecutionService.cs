/*
 * Exposes FlowEngine as a WCF service with a single shared instance. It offers several ways to
 * gather a flow's starting data before FlowEngine.Start runs it: no data, named pairs, pairs
 * matched to the flow's inputs by position, values edited through FormEditService, or inputs
 * stored in an element registration. Every start returns what the flow reached first, either a
 * form to fill or its completion. RunSyncFlowWithData accepts only completion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.Form;
using TorveNor.Design.Flow.Mapping;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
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
            // A flow without declared inputs gives an empty array, so callers can loop over it
            // without a null check.
            return FlowEngine.GetFlow(flowId).InputData ?? new DataDescription[0];
        }

        public FlowExecutionStateInstruction StartFlow(AbstractUserContext userContext, string flowId)
        {
            // Starts with no data, so the folder id is null, under a new GUID tracking id.
            return FlowEngine.Start(userContext, flowId, new Dictionary<string, object>(), null);
        }

        public FlowExecutionStateInstruction StartFlowWithTrackingId(AbstractUserContext userContext, string flowId, string flowTrackingId)
        {
            return FlowEngine.Start(userContext, flowId, new Dictionary<string, object>(), flowTrackingId);
        }

        public FlowExecutionStateInstruction StartFlowWithData(AbstractUserContext userContext, string flowId, DataPair[] data)
        {
            return FlowEngine.Start(userContext, flowId, FlowEngine.ToDictionary(data), null);
        }

        public FlowExecutionStateInstruction StartFlowWithDataAndTrackingId(AbstractUserContext userContext, string flowId, DataPair[] data, string flowTrackingId)
        {
            return FlowEngine.Start(userContext, flowId, FlowEngine.ToDictionary(data), flowTrackingId);
        }

        /// <summary>The values are the flow's inputs in their order, whatever their names; a FolderId value is kept as the folder the flow runs for.</summary>
        public FlowExecutionStateInstruction StartFlowWithPositionalData(AbstractUserContext userContext, string flowId, DataPair[] data)
        {
            DataDescription[] inputs = GetFlowInputs(userContext, flowId);
            Dictionary<string, object> values = new Dictionary<string, object>();
            // Pairs are matched to inputs by index and their names are ignored; extras on either
            // side are dropped. Inputs [Name, Age] with pairs [(x,"Ann"), (y,30), (folderid,"F1")]
            // give {Name:"Ann", Age:30, folderid:"F1"}, and Start then finds the folder id
            // whatever its case.
            for (int i = 0; i < inputs.Length && i < (data ?? new DataPair[0]).Length; i++)
                values[inputs[i].Name] = data[i].OutputValue;
            // The folder pair is also added under its own name, since it may lie beyond the inputs
            // and would otherwise be dropped.
            foreach (DataPair folder in (data ?? new DataPair[0]).Where(p => string.Equals(p.Name, FlowEngine.FOLDER_ID, StringComparison.OrdinalIgnoreCase)))
                values[folder.Name] = folder.OutputValue;
            return FlowEngine.Start(userContext, flowId, values, null);
        }

        /// <summary>Runs the flow to its end; a flow that stops at a form is an error here.</summary>
        public FlowCompletedInstruction RunSyncFlowWithData(AbstractUserContext userContext, string flowId, DataPair[] data)
        {
            FlowCompletedInstruction completed = StartFlowWithData(userContext, flowId, data) as FlowCompletedInstruction;
            // By the time this throws, Start has already stored the flow waiting at the form and
            // made any assignment the form names.
            if (completed == null)
                throw new InvalidOperationException(string.Format("flow '{0}' stopped at a form; it cannot run synchronously", flowId));
            return completed;
        }

        public FlowExecutionStateInstruction RestartAtStep(AbstractUserContext userContext, string flowTrackingId, string stepTrackingId)
        {
            return FlowEngine.RestartAtStep(userContext, flowTrackingId, stepTrackingId);
        }

        /// <summary>Opens the flow's inputs (one value per input, none set) for editing; the id is what StartFlowWithEditingData takes.</summary>
        public string RegisterContextProviderForInputs(AbstractUserContext userContext, string flowId)
        {
            // The inputs are wrapped as one DynamicObject named Input, with one null-valued pair
            // per declared input in declaration order.
            DynamicObject inputs = new DynamicObject { Data = GetFlowInputs(userContext, flowId).Select(i => new DataPair(i.Name, null)).ToArray() };
            return FormEditService.Instance.GetEditObjectContext(userContext, new DataPair("Input", inputs));
        }

        /// <summary>Starts the flow with the inputs edited under contextId.</summary>
        public FlowExecutionStateInstruction StartFlowWithEditingData(AbstractUserContext userContext, string flowId, string contextId)
        {
            return StartFlowWithEditingDataAndTrackingId(userContext, flowId, contextId, null);
        }

        public FlowExecutionStateInstruction StartFlowWithEditingDataAndTrackingId(AbstractUserContext userContext, string flowId, string contextId, string flowTrackingId)
        {
            // The edited object must be a DynamicObject, as RegisterContextProviderForInputs
            // supplies; its pairs become the flow's starting data by name.
            DynamicObject inputs = (DynamicObject)FormEditService.Instance.GetEditedObject(userContext, contextId).OutputValue;
            return FlowEngine.Start(userContext, flowId, FlowEngine.ToDictionary(inputs.Data), flowTrackingId);
        }

        /// <summary>Starts the flow a stored flow-input registration names, with its saved inputs.</summary>
        public FlowExecutionStateInstruction StartFlowFromStoredData(AbstractUserContext userContext, string flowInputId)
        {
            ElementRegistration registration = new ORM<ElementRegistration>().Fetch(flowInputId);
            // A missing registration, or one without data, is an ArgumentException here;
            // FlowEngine.Start then loads the flow it names.
            if (registration == null || !registration.HasConfiguratonData)
                throw new ArgumentException(string.Format("no flow inputs are stored as '{0}'", flowInputId));
            StoredFlowData stored = ObjectGraphSerializer.Deserialize(registration.GetData(false), new StoredFlowData());
            return FlowEngine.Start(userContext, stored.FlowId, FlowEngine.ToDictionary(stored.Data), null);
        }
    }
}
