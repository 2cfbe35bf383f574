namespace TorveNor.Design.Flow.Mapping
{
    /// <summary>
    /// One outcome path of a step and the data it gives out on that path.
    /// </summary>
    public class OutcomeScenarioData
    {
        public OutcomeScenarioData(string exitPointName, params DataDescription[] outputData)
        {
            ExitPointName = exitPointName;
            OutputData = outputData;
        }

        public string ExitPointName { get; private set; }
        public DataDescription[] OutputData { get; private set; }
    }
}
