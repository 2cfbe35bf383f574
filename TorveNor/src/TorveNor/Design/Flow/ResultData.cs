using System.Collections.Generic;

namespace TorveNor.Design.Flow
{
    /// <summary>The outcome a step ended in and the output values it hands on, by name.</summary>
    public class ResultData
    {
        public ResultData(string outcomeName) : this(outcomeName, new Dictionary<string, object>())
        {
        }

        public ResultData(string outcomeName, Dictionary<string, object> data)
        {
            OutcomeName = outcomeName;
            Data = data;
        }

        public string OutcomeName { get; private set; }
        public Dictionary<string, object> Data { get; private set; }
    }
}
