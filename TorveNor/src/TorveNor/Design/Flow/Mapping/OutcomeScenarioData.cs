/*
 * Pairs an outcome path name with the data a step gives on that path, stored through the Writable
 * attributes.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;

namespace TorveNor.Design.Flow.Mapping
{
    /// <summary>The data a step gives when it leaves by one outcome path.</summary>
    [Writable]
    public class OutcomeScenarioData
    {
        private OutcomeScenarioData() { }

        public OutcomeScenarioData(string exitPointName, params DataDescription[] outputData)
        {
            ExitPointName = exitPointName;
            // An explicit null array becomes empty, so OutputData is never null after this
            // constructor.
            OutputData = outputData ?? new DataDescription[0];
        }

        [WritableValue]
        public string ExitPointName { get; set; }

        /// <summary>
        /// A read-only alias of ExitPointName; it is not marked WritableValue.
        /// </summary>
        public string OutcomeName
        {
            get { return ExitPointName; }
        }

        [WritableValue]
        public DataDescription[] OutputData { get; set; }
    }
}
