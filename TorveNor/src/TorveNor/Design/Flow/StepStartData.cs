using System.Collections.Generic;

namespace TorveNor.Design.Flow
{
    /// <summary>
    /// The input data a step starts with, keyed by the names of its InputData.
    /// </summary>
    public class StepStartData
    {
        public StepStartData(Dictionary<string, object> data)
        {
            Data = data;
        }

        public Dictionary<string, object> Data { get; private set; }
    }
}
