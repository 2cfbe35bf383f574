/*
 * Polls ClientEventService in a loop and applies each received event to the host's caches.
 * ListenEvents registers one session and the event names keyed in eventsDictionary, then calls
 * CheckMessage at a fixed interval. CheckMessage fetches pending events and hands each payload to
 * the handler with that name, and the handlers update or clear entries in ServerCache,
 * SessionSpecificCache and UserSpecificCache. The context, handler map and retry count are static
 * state shared by every caller.
 */
using TorveNor;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Services.Portal;
using TorveNor.ServiceLayer.Utilities;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.Security;
using System.Threading;
using ZalvoVia.Mvc.Host.Helpers;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.Design.Flow;
using System.ServiceModel;
using TorveNor.ServiceLayer.Actions.TypeDefinitions;
using ZalvoVia.Mvc.Host.Models.Folder;
using TorveNor.Utilities.Messaging;

namespace ZalvoVia.Mvc.Host.Utilities
{
    public static class EventsListner
    {
        /// <summary>
        /// 10 times try to reconnect
        /// </summary>
        static int failedCount = 0;
        /// <summary>
        /// Created once by GetLocalMachineContext and reused, so registration, polling and
        /// unregistration all use one session id.
        /// </summary>
        static LocalMachineUserContext localMachineUserContext = null;
        /// <summary>
        /// Maps event names to handlers; its keys are the event list that is registered, fetched
        /// and unregistered.
        /// </summary>
        static Dictionary<string, Action<object>> eventsDictionary = new Dictionary<string, Action<object>>();

        /// <summary>
        /// Returns only after an exception once the retries are spent, since the polling loop has
        /// no exit.
        /// </summary>
        internal static void ListenEvents()
        {
            Thread.Sleep(TimeSpan.FromSeconds(10));

            try
            {
                // Poll interval in milliseconds, 60000 when EventPoolingInterval is absent; a
                // non-numeric value throws and takes the retry path.
                int millisecondsDelay =
                    int.Parse(ConfigurationManager.AppSettings["EventPoolingInterval"] ?? "60000");

                ServiceClientsAspNetHelper.Setup();
                LocalMachineUserContext context = GetLocalMachineContext();

                // The session is registered before the events, and both use the cached context's
                // session id.
                ServiceHolder.ClientEventService.RegisterSession(context, context.ClientEventSessionId);
                RegisterEvents(context);

                // Runs until an exception escapes; CheckMessage catches its own errors, so a
                // failed poll does not end the loop.
                while (true)
                {
                    CheckMessage(context);
                    Thread.Sleep(TimeSpan.FromMilliseconds(millisecondsDelay));
                }
                
            }
            catch (Exception)
            {
                // failedCount is never reset, so retries count over the process life: values 0 to
                // 10 each allow one, giving at most 11 restarts. Each restart is a nested call and
                // waits 30 plus 10 seconds.
                if (failedCount <= 10)
                {
                    failedCount++;
                    Thread.Sleep(TimeSpan.FromSeconds(30));
                    ListenEvents();
                }
            }
        }

        public static void UnRegisterSession()
        {
            // If no listener has run, this creates a context with a new session id; if
            // DelegateEvents has not run, no event names are unregistered.
            LocalMachineUserContext context = GetLocalMachineContext();
            ServiceHolder.ClientEventService.UnRegisterForEvents(context, context.ClientEventSessionId, eventsDictionary.Keys.ToArray());
            ServiceHolder.ClientEventService.UnRegisterSession(context, context.ClientEventSessionId);
        }

        private static LocalMachineUserContext GetLocalMachineContext()
        {
            // The GUID session id is set on first use and kept afterwards.
            if (localMachineUserContext != null)
            {
                return localMachineUserContext;
            }

            localMachineUserContext = new LocalMachineUserContext();
            localMachineUserContext.ClientEventSessionId = Guid.NewGuid().ToString();

            return localMachineUserContext;
        }

        private static void DelegateEvents()
        {
            // A filled map means setup already ran; returning here keeps Add from throwing on
            // duplicate keys, since both RegisterEvents and CheckMessage call this.
            if (eventsDictionary.Count > 0)
            {
                return;
            }

            eventsDictionary.Add("PortalSettings.Save", new Action<object>(SavePortalSettings));
            eventsDictionary.Add("HTML.PortalSettings.Save", new Action<object>((obj) => ServerCache.UpdateData("HTML_PortalSettings", obj)));
            eventsDictionary.Add("DesignerSettings.Saved", new Action<object>((obj) => ServerCache.UpdateData("DESIGNER_SETTINGS", obj)));
            // Handlers that use as string receive null when the payload is not a string.
            eventsDictionary.Add("ConfigurationStorageBus", new Action<object>((id) => ServerCache.RemoveConfigurationStorage(id as string)));
            eventsDictionary.Add("ActionsEventId", new Action<object>(ActionCompleted));
            eventsDictionary.Add("HomePageChangedEvent", new Action<object>((id) => UserSpecificCache.GetCurrentAccount().HomeFolderID = id as string));
            eventsDictionary.Add("CustomConfigurationStorageBus", new Action<object>((id) => UserSpecificCache.ClearPageConfigurationForAll(id as string)));
        }

        private static void ActionCompleted(object obj)
        {

            ActionMessage message = obj as ActionMessage;

            // Each test masks one bit, so a scope that combines Parent or Global with other flags
            // still matches.
            if (((int)message.RefreshScope & (int)RefreshScope.Parent) == (int)RefreshScope.Parent ||
                ((int)message.RefreshScope & (int)RefreshScope.Global) == (int)RefreshScope.Global)
            {
                // global and parent need to re-load the parent's folder view data for each user

                if (message.Entities != null)
                {
                    // Example: a Folder entity with FolderID A and EntityID B clears cached folder
                    // view data for both A and B.
                    foreach (EntityActionInfo info in message.Entities)
                    {
                        if (!string.IsNullOrEmpty(info.FolderID))
                        {
                            SessionSpecificCache.ClearFolderViewDataForAll(info.FolderID);
                        }

                        if (info.EntityClassName == typeof(Folder).FullName && !string.IsNullOrEmpty(info.EntityID))
                        {
                            SessionSpecificCache.ClearFolderViewDataForAll(info.EntityID);
                        }

                        if (info.EntityClassName == typeof(Account).FullName)
                        {
                            UserSpecificCache.RemoveDataForAccount(info.EntityID, new [] { 
                                "CURRENT_ACCOUNT",
                                "user-theme-name",
                                "USER_CULTUREINFO"
                        });
                        }

                        if (info.EntityClassName == typeof(Group).FullName)
                        {
                            // Group changes clear the theme name for all users, not for one
                            // account.
                            UserSpecificCache.RemoveAllUserPortalThemeName();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// CSBI-5340
        /// Locking method to process only one event at a time.
        /// So no concurrency CheckMessage method should be thread safe
        /// </summary>
        public static object lockObj = new object();
        public static void CheckMessage(AbstractUserContext context)
        {
            // lockObj serializes callers, so handlers run one at a time; while the one-minute
            // error sleep runs, other callers wait on the lock.
            lock (lockObj)
            {
                try
                {
                    DelegateEvents();
                    DataPair[] dataPairs = ServiceHolder.ClientEventService.GetEventsForSession(context,context.ClientEventSessionId, eventsDictionary.Keys.ToArray());

                    // Designer should not crash on event polling error like because of reason like the Webservice restarted.
                    if (dataPairs != null)
                    {
                        foreach (DataPair dataPair in dataPairs)
                        {
                            if (eventsDictionary.ContainsKey(dataPair.Name))
                            {
                                // A throwing handler jumps to the catch, so later pairs in the
                                // same batch are not dispatched.
                                eventsDictionary[dataPair.Name](dataPair.OutputValue);
                            }
                        }
                    }
                }
                catch
                {
                    // Designer should not crash on event polling error like because of reason like the Webservice restarted.
                    Thread.Sleep(TimeSpan.FromMinutes(1));
                }
            }
        }

        public static void RegisterEvents(AbstractUserContext context)
        {
            DelegateEvents();
            // ListenEvents calls this right after RegisterSession, with the same context.
            ServiceHolder.ClientEventService.RegisterForEvents(context, context.ClientEventSessionId, eventsDictionary.Keys.ToArray()); 
        }

        public static void SavePortalSettings(object portalSetting)
        {
            ServerCache.UpdateData("PortalSettings", portalSetting);
            ServerCache.UpdateData("DEFAULT_PORTAL_SETTING_THEME", (portalSetting as PortalSettings).Theme);
            // Per-user theme names and cultures are dropped after the shared settings change.
            UserSpecificCache.RemoveAllUserPortalThemeName();
            UserSpecificCache.RemoveAllUserCultures();
        }
    }

}
