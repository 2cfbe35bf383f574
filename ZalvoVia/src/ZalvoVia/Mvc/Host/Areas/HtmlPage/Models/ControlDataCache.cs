/*
 * Keeps ControlDataModel entries per component id, grouped under the current user's client event
 * session id in a static time-bound cache. Store, Remove and GetControlData each resolve that key
 * through GetSessionKey and take the same lock, so they run one at a time across requests. Every
 * failure is swallowed and reported as false or null rather than thrown.
 */
using TorveNor;
using System;
using System.Collections.Generic;
using System.Web;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    public class ControlDataCache
    {
        /// <summary>
        /// Both time spans given to the cache are one day.
        /// </summary>
        static TimeBoundCache<string, Dictionary<string, ControlDataModel>> ControlDataHolderDictionary = new TimeBoundCache<string, Dictionary<string, ControlDataModel>>(TimeSpan.FromDays(1), TimeSpan.FromDays(1));
        static readonly object syncRoot = new object();

        public static bool Store(string componentId, ControlDataModel controlDataModel)
        {
            lock (syncRoot)
            try
            {                
                // A null result is treated as "no dictionary for this session yet", and one is
                // created on the first store.
                var dictionary = ControlDataHolderDictionary[GetSessionKey()];
                if (dictionary == null) 
                { 
                   ControlDataHolderDictionary[GetSessionKey()] = new Dictionary<string, ControlDataModel>(); 
                   dictionary = ControlDataHolderDictionary[GetSessionKey()];
                }
                // A second store for the same id overwrites the earlier model rather than failing.
                if (!dictionary.ContainsKey(componentId))
                    dictionary.Add(componentId, null);
                dictionary[componentId] = controlDataModel;
                return true;
            }
            catch (Exception) { return false; }
        }

        public static bool Remove(string componentId)
        {
            lock (syncRoot)
            try
            {
                var dictionary = ControlDataHolderDictionary[GetSessionKey()];
                // When the session has no dictionary, this call throws on null and the catch turns
                // it into false.
                if (dictionary.ContainsKey(componentId))
                {
                    ControlDataHolderDictionary[GetSessionKey()].Remove(componentId);
                    return true;
                }
                else
                    return false;
            }
            catch (Exception) { return false; }
        }

        public static ControlDataModel GetControlData(string componentId)
        {

            lock (syncRoot)
            try
            {
                var dictionary = ControlDataHolderDictionary[GetSessionKey()];
                // A missing session dictionary and a missing id both give null.
                if (dictionary == null || !dictionary.ContainsKey(componentId)) { return null; }
                if (dictionary.ContainsKey(componentId))
                {
                    return dictionary[componentId];
                }
                else
                    return null;
            }
            catch (Exception) { return null; }
        }

        public static string GetSessionKey()
        {
            try
            {
                // If the user context cannot be read, the empty key is returned and the other
                // methods use it like any other key.
                return ZalvoVia.Security.ContextHolder.GetCurrentUserContext().ClientEventSessionId;
            }
            catch (Exception) { return ""; }
        }


    }
    /// <summary>
    /// Value stored per component; Model is untyped, so callers must cast it back themselves.
    /// </summary>
    public class ControlDataModel
    {
        public object Model { set; get; }
        public string FolderId { set; get; }      
    }
}
