/*
 * Drives a stored flow step by step and stores where it stopped. Start, ProcessForm and
 * RestartAtStep each load or create a FlowTrackingState and hand it to Run. Run executes
 * synchronous steps and calls Continue to follow the chosen outcome, and the two repeat until they
 * reach a form step or a step with no next step. The flow's data dictionary and the map of step
 * tracking ids to step ids travel along that chain, and Save serializes them onto the state, so a
 * later call resumes only from what was stored. GetCurrentInstruction and GetFormData read that
 * stored state without running anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorveNor.Data.ORMapper;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.DataGraph;
using TorveNor.Design.Flow.CoreSteps.Form;
using TorveNor.ServiceLayer.Services.Assignments;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Flow.Service.Execution
{
    /// <summary>
    /// Runs stored flows: from the start step along the outcome paths, passing each step the flow's
    /// data and adding what it gives. At a form step the flow's state is stored and the form is
    /// returned (and assigned to the accounts it names); the flow goes on when the form is submitted by its tracking ids.
    /// </summary>
    public static class FlowEngine
    {
        private static readonly Log log = new Log("Flow Engine");

        /// <summary>The name (in any case) of the value the portal starts a flow from a folder with: the folder's id.</summary>
        public const string FOLDER_ID = "FolderId";

        public static Flow GetFlow(string flowId)
        {
            ElementRegistration registration = new ORM<ElementRegistration>().Fetch(flowId);
            // A missing registration, or one without configuration data, is reported with a plain
            // Exception rather than InvalidOperationException.
            if (registration == null || !registration.HasConfiguratonData)
                throw new Exception(string.Format("flowId = '{0}' does not exist", flowId));
            return (Flow)ObjectGraphSerializer.Deserialize(registration.GetData(false), ReferenceUpdatePolicy.NeverUpdate);
        }

        /// <summary>
        /// data must not be null, since it is searched at once; a null flowTrackingId is replaced
        /// by a new GUID, and a fresh, empty step map is used.
        /// </summary>
        public static FlowExecutionStateInstruction Start(AbstractUserContext userContext, string flowId, Dictionary<string, object> data, string flowTrackingId)
        {
            Flow flow = GetFlow(flowId);
            // FolderId is the first key equal to FOLDER_ID in any case, or null when that value is
            // not a string; {"folderid": "F1"} gives "F1".
            FlowTrackingState state = new FlowTrackingState { FlowTrackingId = flowTrackingId ?? Guid.NewGuid().ToString(), FlowId = flowId,
                FolderId = data.Where(p => string.Equals(p.Key, FOLDER_ID, StringComparison.OrdinalIgnoreCase)).Select(p => p.Value as string).FirstOrDefault() };
            log.LogDebug("starting flow '{0}' ({1})", flow.Name, state.FlowTrackingId);
            return Run(userContext, flow, state, data, new Dictionary<string, string>(), flow.StartStepId);
        }

        /// <summary>The form at the step tracking id is submitted by the outcome path with its data; the flow goes on along that path.</summary>
        public static FlowExecutionStateInstruction ProcessForm(AbstractUserContext userContext, string flowTrackingId, string stepTrackingId, string outcomePath, DataPair[] formData)
        {
            FlowTrackingState state = GetState(flowTrackingId);
            // Run gives each form visit a new GUID, so a stale or repeated submission of a form,
            // or any submission after the flow has ended, is refused here.
            if (state.IsDone || state.StepTrackingId != stepTrackingId)
                throw new InvalidOperationException(string.Format("the form step '{0}' of flow '{1}' is not current", stepTrackingId, flowTrackingId));
            Flow flow = GetFlow(state.FlowId);
            Dictionary<string, object> data = Read<Dictionary<string, object>>(state.FlowData);
            // Form values overwrite flow values of the same name. The submitted values alone are
            // also passed as output, so if the form step is the last step they alone become the
            // result data.
            Dictionary<string, object> output = ToDictionary(formData);
            foreach (KeyValuePair<string, object> pair in output)
                data[pair.Key] = pair.Value;
            return Continue(userContext, flow, state, data, Read<Dictionary<string, string>>(state.TrackedSteps), flow.GetStep(state.CurrentStepId), outcomePath, output);
        }

        /// <summary>Runs the flow again from the form step of the step tracking id (the current step when empty), with its data as it is now.</summary>
        public static FlowExecutionStateInstruction RestartAtStep(AbstractUserContext userContext, string flowTrackingId, string stepTrackingId)
        {
            FlowTrackingState state = GetState(flowTrackingId);
            Dictionary<string, string> steps = Read<Dictionary<string, string>>(state.TrackedSteps);
            // steps holds form steps only, so a tracking id leads back to a form, and an unknown
            // id throws KeyNotFoundException. With an empty id, a finished flow restarts at the
            // step it ended on.
            string stepId = string.IsNullOrEmpty(stepTrackingId) ? state.CurrentStepId : steps[stepTrackingId];
            // The reset is only in memory; it is stored once Run reaches a form or the end.
            state.IsDone = false;
            return Run(userContext, GetFlow(state.FlowId), state, Read<Dictionary<string, object>>(state.FlowData), steps, stepId);
        }

        /// <summary>The form the flow waits at, or its end when it is done.</summary>
        public static FlowExecutionStateInstruction GetCurrentInstruction(string flowTrackingId)
        {
            FlowTrackingState state = GetState(flowTrackingId);
            if (state.IsDone)
                return new FlowCompletedInstruction { FlowTrackingId = flowTrackingId, ResultData = ToPairs(Read<Dictionary<string, object>>(state.ResultData)) };
            // While the flow is not done, CurrentStepId always names a form step, since Run's form
            // branch is the only place that sets it outside the end of the flow; the cast relies
            // on that.
            FlowStep step = GetFlow(state.FlowId).GetStep(state.CurrentStepId);
            return FormInstruction(state, (FormStep)step.Step, step.GetInputs(Read<Dictionary<string, object>>(state.FlowData)));
        }

        /// <summary>The inputs of the form step of the step tracking id, from the flow's data.</summary>
        public static DataPair[] GetFormData(string flowTrackingId, string stepTrackingId)
        {
            FlowTrackingState state = GetState(flowTrackingId);
            string stepId;
            // A null id becomes an empty string because Dictionary.TryGetValue throws on a null
            // key; either way an unknown id ends in the InvalidOperationException.
            if (!Read<Dictionary<string, string>>(state.TrackedSteps).TryGetValue(stepTrackingId ?? "", out stepId))
                throw new InvalidOperationException(string.Format("flow '{0}' has no form step '{1}'", flowTrackingId, stepTrackingId));
            return ToPairs(GetFlow(state.FlowId).GetStep(stepId).GetInputs(Read<Dictionary<string, object>>(state.FlowData)));
        }

        /// <summary>
        /// Null gives an empty dictionary. Names match case-sensitively and a later pair overwrites
        /// an earlier one, so [("a",1),("a",2)] yields {a: 2}.
        /// </summary>
        public static Dictionary<string, object> ToDictionary(DataPair[] pairs)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            foreach (DataPair pair in pairs ?? new DataPair[0])
                data[pair.Name] = pair.OutputValue;
            return data;
        }

        private static DataPair[] ToPairs(Dictionary<string, object> data)
        {
            return data.Select(p => new DataPair(p.Key, p.Value)).ToArray();
        }

        /// <summary>
        /// A form step ends the call: it becomes the current step under a new step tracking id,
        /// which is recorded in steps, and the state is stored before any assignment is made. Any
        /// other step must be an ISyncStep, or the cast throws. Its output overwrites same-named
        /// flow data, and Continue follows its exit point.
        /// </summary>
        private static FlowExecutionStateInstruction Run(AbstractUserContext userContext, Flow flow, FlowTrackingState state, Dictionary<string, object> data, Dictionary<string, string> steps, string stepId)
        {
            FlowStep step = flow.GetStep(stepId);
            Dictionary<string, object> inputs = step.GetInputs(data);
            FormStep form = step.Step as FormStep;
            if (form != null)
            {
                state.CurrentStepId = stepId;
                state.StepTrackingId = Guid.NewGuid().ToString();
                steps[state.StepTrackingId] = stepId;
                Save(state, data, steps, null);
                if (!string.IsNullOrEmpty(form.AssignedTo))
                    AssignmentService.Instance.Assign(userContext, state, form);
                log.LogDebug("flow {0} waits at form '{1}' (step {2})", state.FlowTrackingId, form.FormId, stepId);
                return FormInstruction(state, form, inputs);
            }
            ResultData result = ((ISyncStep)step.Step).Run(new StepStartData(inputs));
            foreach (KeyValuePair<string, object> pair in result.Data)
                data[pair.Key] = pair.Value;
            return Continue(userContext, flow, state, data, steps, step, result.ExitPointName, result.Data);
        }

        /// <summary>
        /// A null next step id ends the flow: the state is marked done at this step with no step
        /// tracking id and is stored with output as its result. Only the last step's output is the
        /// result: if A gives {x: 1} and the final step B gives {y: 2}, the flow data holds x and y
        /// but ResultData holds y alone.
        /// </summary>
        private static FlowExecutionStateInstruction Continue(AbstractUserContext userContext, Flow flow, FlowTrackingState state, Dictionary<string, object> data, Dictionary<string, string> steps, FlowStep step, string outcome, Dictionary<string, object> output)
        {
            string nextStepId = step.GetNextStepId(outcome);
            if (nextStepId != null)
                return Run(userContext, flow, state, data, steps, nextStepId);
            state.IsDone = true;
            state.CurrentStepId = step.StepId;
            state.StepTrackingId = null;
            Save(state, data, steps, output);
            log.LogDebug("flow {0} done at step {1} by '{2}'", state.FlowTrackingId, step.StepId, outcome);
            return new FlowCompletedInstruction { FlowTrackingId = state.FlowTrackingId, ResultData = ToPairs(output) };
        }

        private static NextFormInSessionInstruction FormInstruction(FlowTrackingState state, FormStep form, Dictionary<string, object> inputs)
        {
            return new NextFormInSessionInstruction { FlowTrackingId = state.FlowTrackingId, StepTrackingId = state.StepTrackingId, FormID = form.FormId, FormData = ToPairs(inputs) };
        }

        private static FlowTrackingState GetState(string flowTrackingId)
        {
            FlowTrackingState state = new ORM<FlowTrackingState>().Fetch(flowTrackingId);
            if (state == null)
                throw new InvalidOperationException(string.Format("no flow is tracked as '{0}'", flowTrackingId));
            return state;
        }

        /// <summary>
        /// Rewrites the whole data and step map each time; a null result clears any earlier
        /// ResultData, as when a restarted flow stops at a form again.
        /// </summary>
        private static void Save(FlowTrackingState state, Dictionary<string, object> data, Dictionary<string, string> steps, Dictionary<string, object> result)
        {
            state.FlowData = ObjectGraphSerializer.Serialize(data);
            state.TrackedSteps = ObjectGraphSerializer.Serialize(steps);
            state.ResultData = result == null ? null : ObjectGraphSerializer.Serialize(result);
            new ORM<FlowTrackingState>().Store(state);
        }

        /// <summary>
        /// Null bytes, as for a ResultData never stored, give a new empty T instead of being
        /// deserialized.
        /// </summary>
        private static T Read<T>(byte[] data) where T : new()
        {
            return data == null ? new T() : ObjectGraphSerializer.Deserialize(data, new T());
        }
    }
}
