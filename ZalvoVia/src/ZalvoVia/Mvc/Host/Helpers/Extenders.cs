/*
 * Converts view data between DataPair arrays and name-keyed dictionaries in both directions.
 */
using TorveNor.ServiceLayer.Services.ContextData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalvoVia.Mvc.Host.Helpers
{
    public static class Extenders
    {
        public static Dictionary<string, Object> ToDictionary(this DataPair[] pairs)
        {
            Dictionary<string, Object> temp = new Dictionary<string, object>();
            if (pairs != null)
            {
                foreach (var pair in pairs)
                {
                    // A null array gives an empty dictionary, and a repeated name keeps its last
                    // value.
                    temp[pair.Name] = pair.OutputValue;
                }
            }
            return temp;

        }

        public static DataPair[] ToDataPairArray(this Dictionary<string, Object> data)
        {
            return data.Select(p => new DataPair() { Name = p.Key, OutputValue = p.Value }).ToArray();
        }
    }
}
