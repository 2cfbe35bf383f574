using System.Collections.Generic;

namespace TorveNor.Design.Flow
{
    /// <summary>
    /// The outcome a step ended in (one of its OutcomeScenarios) and the data it leaves there.
    /// </summary>
    public class ResultData
    {
        public ResultData(string exitPointName) : this(exitPointName, new Dictionary<string, object>())
        {
        }

        public ResultData(string exitPointName, Dictionary<string, object> data)
        {
            ExitPointName = exitPointName;
            Data = data;
        }

        public string ExitPointName { get; private set; }
        public Dictionary<string, object> Data { get; private set; }
    }
}
