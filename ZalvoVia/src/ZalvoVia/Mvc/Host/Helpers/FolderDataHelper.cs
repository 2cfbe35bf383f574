/*
 * Keeps each folder's view data as a DataPair array in SessionSpecificCache and tracks which
 * values have changed. The first time a value changes, its pair is renamed with the "[orig]_"
 * prefix to keep the old value, and the new value is added under the plain name; later changes
 * overwrite the plain pair. Changed data is read back as the plain pairs that have such an
 * original copy, and the prefixed pairs are hidden from name listings.
 */
using TorveNor.ServiceLayer.Services.ContextData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalvoVia.Mvc.Host.Helpers
{
    public class FolderDataHelper
    {
        const string ORIGINAL_PREFIX = "[orig]_";

        public static DataPair GetDataElement(string folderId, string dataName)
        {
            // A null folder id reads as no data, so the result is null; the other methods pass the
            // id straight to the cache.
            DataPair[] dataPair = folderId == null ? new DataPair[0] : SessionSpecificCache.GetViewData(folderId);
            return GetDataPair(dataName, dataPair);
        }

        public static bool SaveDataElement(string folderId, DataPair newValue)
        {
            DataPair[] dataPairs = SessionSpecificCache.GetViewData(folderId);
            bool hasDataChanged;
            // hasDataChanged is false only when the stored value is non-null and equal to the new
            // one; the array is stored back either way.
            SessionSpecificCache.StoreViewData(folderId, SetDataPair(newValue, dataPairs, folderId, false, out hasDataChanged));
            return hasDataChanged;
        }
        public static bool SaveDataElementForcibly(string folderId, DataPair newValue)
        {
            DataPair[] dataPairs = SessionSpecificCache.GetViewData(folderId);
            bool hasDataChanged;
            // The forcing variant reports a change and rewrites the value even when it equals the
            // stored one.
            SessionSpecificCache.StoreViewData(folderId, SetDataPair(newValue, dataPairs, folderId, true, out hasDataChanged));
            return hasDataChanged;
        }

        public static bool HasFolderDataChanged(string folderId)
        {
            DataPair[] dataPairs = SessionSpecificCache.GetViewData(folderId);
            return dataPairs.Count(pair => pair.Name.StartsWith(ORIGINAL_PREFIX)) > 0;
        }

        public static DataPair[] GetChangedData(string folderId)
        {
            DataPair[] dataPairs = SessionSpecificCache.GetViewData(folderId);
            if (dataPairs.Length > 0)
            {
                var originalDataPairs = dataPairs.Where(pair => pair.Name.StartsWith(ORIGINAL_PREFIX));
                var currentDataPairs = new List<DataPair>();
                foreach (var originalDataPair in originalDataPairs)
                {
                    // Example: {"[orig]_A"=1, "A"=3, "B"=5} gives just A=3, since B has no
                    // original copy.
                    DataPair currentDataPair = GetDataPair(originalDataPair.Name.Substring(ORIGINAL_PREFIX.Length), dataPairs);
                    if (currentDataPair != null) currentDataPairs.Add(currentDataPair);
                }
                return currentDataPairs.ToArray();
            }
            else
                return dataPairs;
        }

        private static DataPair[] SetDataPair(DataPair value, DataPair[] dataPairs, string folderId, bool overrideDataChanged, out bool hasDataChanged)
        {
            hasDataChanged = true;

            DataPair dataPair = GetDataPair(value.Name, dataPairs);

            if (!overrideDataChanged && dataPair != null && dataPair.OutputValue != null && dataPair.OutputValue.Equals(value.OutputValue))
                hasDataChanged = false;

            if (dataPair == null || hasDataChanged)
            {
                // Example: {A=1}, save A=2: there is no "[orig]_A" yet, so A is renamed to
                // "[orig]_A", the lookup below finds no A, and A=2 is appended, giving
                // {"[orig]_A"=1, A=2}; saving A=3 then overwrites A and keeps the original 1. A
                // name with no prior pair is appended without an original copy, so it reports a
                // change here but not through HasFolderDataChanged or GetChangedData.
                DataPair origValue = GetDataPair(string.Format("{1}{0}", value.Name, ORIGINAL_PREFIX), dataPairs);
                if (origValue == null)
                {
                    DataPair odlValue = GetDataPair(value.Name, dataPairs);
                    if (odlValue != null)
                        odlValue.Name = string.Format("{1}{0}", value.Name, ORIGINAL_PREFIX);
                }

                dataPair = GetDataPair(value.Name, dataPairs);
                if (dataPair != null)
                {
                    dataPair.OutputValue = value.OutputValue;
                }
                else
                {
                    // Assign new array and add new datapair
                    dataPairs = new List<DataPair>(dataPairs) { value }.ToArray();
                }
            }
            return dataPairs;
        }

        private static DataPair GetDataPair(string dataName, DataPair[] dataPairs)
        {
            if (dataPairs != null)
            {
                foreach (DataPair candidate in dataPairs)
                {
                    if (candidate.Name == dataName)
                        return candidate;
                }
            }
            return null;
        }

        public static void RefreshData(string folderId)
        {
        }


        public static IEnumerable<string> GetAllPairNames(string folderId)
        {
            DataPair[] dataPairs = SessionSpecificCache.GetViewData(folderId);
            // Prefixed original copies are left out, so each changed name appears once.
            return dataPairs.Where(pair => pair != null && !pair.Name.StartsWith(ORIGINAL_PREFIX)).Select(pair => pair.Name);
        }

    }
}
