/*
 * Keeps lists of tab panel data per component id in a static time-bound cache whose two time spans
 * are both 24 hours. Unlike ControlDataCache, the key is the component id alone and not the
 * session. Store appends to a component's list, GetPanelData and GetData read it, and Remove drops
 * it; errors are swallowed and come back as false or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using TorveNor.ServiceLayer;
using TorveNor;
using TorveNor.Data.ORMapper;
using Welnotec.Designers.Forms;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{

    public class TabContainerControlHolder
    {
        private static TimeBoundCache<string, List<TabContainerControlPanelData>> TabContainerControlDataDictionary = new TimeBoundCache<string, List<TabContainerControlPanelData>>(TimeSpan.FromHours(24), TimeSpan.FromHours(24));

        public static bool Store(string componentId, List<TabContainerControlPanelData> tabContainerControlPanelDatas)
        {
            try
            {
                // A null list is refused; an empty list still creates the component's entry.
                if (tabContainerControlPanelDatas == null) { return false; }
                if (TabContainerControlDataDictionary[componentId] == null) { TabContainerControlDataDictionary[componentId] = new List<TabContainerControlPanelData>(); }
                // Panels are appended, not replaced, so storing the same panels twice leaves
                // duplicates and GetPanelData returns the first match.
                TabContainerControlDataDictionary[componentId].AddRange(tabContainerControlPanelDatas);
                return true;
            }
            catch (Exception) { return false; }
        }

        public static bool Remove(string componentId)
        {
            try
            {
                // Drops every panel stored for the component at once.
                TabContainerControlDataDictionary.Remove(componentId);
                return true;
            }
            catch (Exception) { return false; }
        }

        public static TabContainerControlPanelData GetPanelData(string componentId, string panelId)
        {

            try
            {
                // Blank ids return null without touching the cache.
                if (string.IsNullOrWhiteSpace(componentId) || string.IsNullOrWhiteSpace(panelId)) { return null; }
                if (TabContainerControlDataDictionary[componentId] == null) { return null; }
                return TabContainerControlDataDictionary[componentId].FirstOrDefault(t => t.TabPanelId == panelId);

            }
            catch (Exception) { return null; }
        }

        public static List<TabContainerControlPanelData> GetData(string componentId)
        {

            try
            {
                if (string.IsNullOrWhiteSpace(componentId)) { return null; }
                // A component that was never stored, or was removed, gives null rather than an
                // empty list.
                if (TabContainerControlDataDictionary[componentId] == null) { return null; }
                return TabContainerControlDataDictionary[componentId];
            }
            catch (Exception) { return null; }
        }

    }

}
