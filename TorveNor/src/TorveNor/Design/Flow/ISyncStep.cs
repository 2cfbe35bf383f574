using TorveNor.Design.Flow.Mapping;

namespace TorveNor.Design.Flow
{
    /// <summary>
    /// A flow step that runs to one of its outcomes in a single call.
    /// </summary>
    public interface ISyncStep
    {
        ResultData Run(StepStartData data);
        OutcomeScenarioData[] OutcomeScenarios { get; }
        DataDescription[] InputData { get; }
    }
}
