using System.Collections.Generic;
using System.Linq;
using TorveNor.ServiceLayer.Services.ContextData;

namespace TorveNor.Utilities
{
    /// <summary>Named values as data pairs and back.</summary>
    public static class DataPairUtilities
    {
        public static DataPair[] ToDataPairArray(this IDictionary<string, object> data)
        {
            return (data ?? new Dictionary<string, object>()).Select(p => new DataPair(p.Key, p.Value)).ToArray();
        }

        /// <summary>The pairs' values by name (a later pair of the same name wins).</summary>
        public static Dictionary<string, object> ToDictionary(this DataPair[] pairs)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            foreach (DataPair pair in pairs ?? new DataPair[0])
                data[pair.Name] = pair.OutputValue;
            return data;
        }
    }
}
