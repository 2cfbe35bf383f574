using System.Linq;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;

namespace TorveNor.Design.Flow
{
    /// <summary>
    /// A stored flow: its inputs, its steps and the step it starts at. Each step's outcome paths
    /// name the step that follows; a path that names none ends the flow.
    /// </summary>
    [Writable]
    public class Flow
    {
        [WritableValue]
        public string Name { get; set; }
        [WritableValue]
        public DataDescription[] InputData { get; set; }
        [WritableValue]
        public string StartStepId { get; set; }
        [WritableValue]
        public FlowStep[] Steps { get; set; }
        [WritableValue]
        public IFlowBehavior Behavior { get; set; }

        /// <summary>The flow's behavior; the default one when it names none.</summary>
        public IFlowBehavior GetFlowBehavior()
        {
            return Behavior ?? new DefaultFlowBehavior();
        }

        public FlowStep GetStep(string stepId)
        {
            FlowStep step = (Steps ?? new FlowStep[0]).FirstOrDefault(s => s.StepId == stepId);
            if (step == null)
                throw new System.InvalidOperationException(string.Format("flow '{0}' has no step '{1}'", Name, stepId));
            return step;
        }
    }
}
