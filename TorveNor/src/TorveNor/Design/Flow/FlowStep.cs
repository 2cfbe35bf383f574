using System.Collections.Generic;
using System.Linq;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;

namespace TorveNor.Design.Flow
{
    /// <summary>
    /// A step placed in a flow: the step itself (an <see cref="ISyncStep"/> or a form step), where
    /// its inputs come from and which step each of its outcomes leads to.
    /// </summary>
    [Writable]
    public class FlowStep
    {
        [WritableValue]
        public string StepId { get; set; }
        [WritableValue]
        public object Step { get; set; }
        [WritableValue]
        public FlowStepInputMapping[] InputMappings { get; set; }
        [WritableValue]
        public FlowStepOutcomePath[] OutcomePaths { get; set; }

        /// <summary>The step's inputs taken from the flow's data: by their mapping, else the data of the same name.</summary>
        public Dictionary<string, object> GetInputs(Dictionary<string, object> flowData)
        {
            DataDescription[] inputs = (Step as ISyncStep)?.InputData ?? (Step as IDataConsumer)?.InputData ?? new DataDescription[0];
            Dictionary<string, object> result = new Dictionary<string, object>();
            foreach (DataDescription input in inputs)
            {
                FlowStepInputMapping mapping = (InputMappings ?? new FlowStepInputMapping[0]).FirstOrDefault(m => m.InputName == input.Name);
                string dataName = mapping == null ? input.Name : mapping.DataName;
                object value;
                result[input.Name] = dataName == null ? mapping.ConstantValue : flowData.TryGetValue(dataName, out value) ? value : null;
            }
            return result;
        }

        /// <summary>The step the outcome leads to; null when it ends the flow.</summary>
        public string GetNextStepId(string outcomeName)
        {
            return (OutcomePaths ?? new FlowStepOutcomePath[0]).Where(p => p.OutcomeName == outcomeName).Select(p => p.NextStepId).FirstOrDefault();
        }
    }
}
