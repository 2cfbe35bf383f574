using System.Collections.Generic;

namespace TorveNor.Design.Flow
{
    /// <summary>The input values a step starts with, by input name.</summary>
    public class StepStartData
    {
        public StepStartData(Dictionary<string, object> data)
        {
            Data = data;
        }

        public Dictionary<string, object> Data { get; private set; }
    }
}
