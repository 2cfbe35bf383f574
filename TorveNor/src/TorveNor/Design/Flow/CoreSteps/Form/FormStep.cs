using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;

namespace TorveNor.Design.Flow.CoreSteps.Form
{
    /// <summary>
    /// A step that shows a form to the user: the flow waits there until the form is submitted by
    /// one of its outcome paths, with the data the form gives on that path.
    /// </summary>
    [Writable]
    public class FormStep : IDataConsumer, IDataProducer
    {
        [WritableValue]
        public string FormId { get; set; }
        [WritableValue]
        public DataDescription[] InputData { get; set; }
        [WritableValue]
        public OutcomeScenarioData[] OutcomeScenarios { get; set; }
        /// <summary>The accounts (email addresses, comma-separated) the form is assigned to; empty: whoever runs the flow fills it.</summary>
        [WritableValue]
        public string AssignedTo { get; set; }
    }
}
