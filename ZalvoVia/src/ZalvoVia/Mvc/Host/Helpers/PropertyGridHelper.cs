/*
 * Fetches a typed editor setting from the first pair with a matching Name; a null array, no match
 * or a wrong type gives default(T).
 */
using System.Linq;
using TorveNor.ServiceLayer.Services.ContextData;

namespace ZalvoVia.Mvc.Host.Helpers
{
    public static class PropertyGridHelper
    {
        public static T GetEditorConfigurationValue<T>(DataPair[] dataPairs, string dataKey)
        {
            object dataPair = dataPairs?.FirstOrDefault(dp => dp.Name == dataKey)?.OutputValue;
            return dataPair is T ? (T)dataPair : default(T);
        }
    }
 
}
