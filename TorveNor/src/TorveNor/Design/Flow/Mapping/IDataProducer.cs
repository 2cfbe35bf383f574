namespace TorveNor.Design.Flow.Mapping
{
    /// <summary>A step or component that gives flow data, per outcome path.</summary>
    public interface IDataProducer
    {
        OutcomeScenarioData[] OutcomeScenarios { get; }
    }
}
