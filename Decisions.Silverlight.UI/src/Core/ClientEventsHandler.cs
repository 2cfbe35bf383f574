/*
 * Polls a client events service for events raised for this client's session and forwards each one
 * to a local notification bus. Initialize creates a new session id, stores it on
 * SilverServices.Context, builds an idle timer and registers the session. Register and UnRegister
 * keep a static map from event id to bus name and mirror it on the service. StartPooling arms the
 * timer; each tick runs DoWork, which pauses the timer while HandleEvents fetches and dispatches,
 * then re-arms it once. Calls that may block on the service are moved off the UI thread first.
 * Initialize must run before StartPooling, GetNow or RestoreSession, because they use the timer it
 * creates.
 */
using TorveNor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using TorveNor.SL;
using Decisions.Silverlight.UI.Contexts;
using Decisions.Silverlight.UI.Controls;
using Decisions.Silverlight.UI.LocalServices;
using System.Collections;

using TorveNor.Utilities.Messaging;
using TorveNor.ServiceLayer.Services.ContextData;


namespace Decisions.Silverlight.UI.Core
{
    public sealed class ClientEventsHandler
    {
        /// <summary>
        /// 40 * 1000 = 40,000 ms, so there are 40 seconds between the end of one poll and the start
        /// of the next.
        /// </summary>
        private const int POOLING_INTERVAL = 40 * 1000;
        private static Log log = new Log(typeof(ClientEventsHandler));
        private static Timer timer;
        private static bool poolingEnabled;
        /// <summary>
        /// Each event id maps to exactly one bus name, so a later Register for the same id replaces
        /// the earlier bus.
        /// </summary>
        private static Dictionary<string, string> eventRegister = new Dictionary<string, string>();
        /// <summary>
        /// Register, UnRegister and RestoreSession lock on this object, not on lockObject.
        /// </summary>
        private static object registerLock = ((ICollection)eventRegister).SyncRoot;
        /// <summary>
        /// Guards connected, poolingEnabled and accessCount.
        /// </summary>
        private static object lockObject = new object();
        private static string clientEventsSessionID;
        /// <summary>
        /// Becomes true only after RegisterSession succeeds; StartPooling, GetNow and
        /// UnregisterClientSession do nothing while it is false.
        /// </summary>
        private static bool connected;

        public static void Initialize()
        {
            // Every call makes a fresh id, so a repeated Initialize starts a new server session
            // instead of reusing the old one.
            clientEventsSessionID = Guid.NewGuid().ToString();
            if (SilverServices.Context == null)
                throw new Exception("SilverServices.Context is null");
            SilverServices.Context.ClientEventSessionId = clientEventsSessionID;
            // The previous timer is disposed so that it cannot keep calling DoWork beside the new
            // one.
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }

            // A Timer built with only a callback does not fire until Change is called, which
            // StartPooling or RestoreSession does.
            timer = new Timer(DoWork);

            // Reset so that StartPooling will arm the new timer.
            poolingEnabled = false;
            RegisterClientSession();
        }

        public static void RegisterClientSession()
        {
            try
            {
                SilverServices.ClientEventsService.RegisterSession(SilverServices.Context, clientEventsSessionID);
                connected = true;
            }
            catch (InvalidOperationException ex)
            {
                // Only InvalidOperationException is caught; connected then stays false. Any other
                // exception reaches the caller.
                log.LogException(null, ex);
            }
        }

        public static void UnregisterClientSession()
        {
            if (SilverDispatcher.IsOnUIThread)
            {
                // The call returns at once and the service call runs later on a background thread.
                SilverDispatcher.StartThread(UnregisterClientSession);
                return;
            }

            lock (lockObject)
            {
                if (!connected) return;
            }

            // The session id is dropped on the service first, and the local map is cleared after
            // that.
            SilverServices.ClientEventsService.UnRegisterSession(SilverServices.Context, clientEventsSessionID);

            lock (eventRegister)
                eventRegister.Clear();
        }

        /// <summary>
        /// Registers an event to the client event service, and adds a bus to the local
        /// notification bus collection to send a event to when the event bus raises the event.
        /// </summary>
        /// <param name="eventId">Event to listen for.</param>
        /// <param name="localBusName">The notification bus name to add the event to.</param>
        public static void Register(string eventId, string localBusName)
        {
            if (eventId == null || localBusName == null) return;
            //hack to prevent deadlock
            if (SilverDispatcher.IsOnUIThread)
            {
                // The caller returns before registration happens, because the work is re-run on a
                // background thread.
                SilverDispatcher.StartThread(Register, eventId, localBusName);
                return;
            }

            // During shutdown this also stops polling, and the registration is skipped.
            if (!IsApplicationContextValid()) return;

            // The local map is updated before the service is told, so any event fetched after the
            // server registration finds its bus.
            lock (registerLock)
            {
                if (!eventRegister.ContainsKey(eventId))
                    eventRegister.Add(eventId, localBusName);
                else
                    eventRegister[eventId] = localBusName;
            }
            
            SilverServices.ClientEventsService.RegisterForEvent(
                SilverServices.Context, clientEventsSessionID, eventId);

            // Fetches at once instead of waiting for the next tick; this returns early if another
            // fetch is already running.
            HandleEvents();
        }

        /// <summary>
        /// Unregisters an event to the client event service, and removes the bus that was
        /// associated to the client event service.
        /// </summary>
        public static void UnRegister(string eventId)
        {
            if (eventId == null) return;
            // this fixes deadlocks
            if (SilverDispatcher.IsOnUIThread)
            {
                SilverDispatcher.StartThread(UnRegister, eventId);
                return;
            }

            if (!IsApplicationContextValid()) return;
            // Records whether the id was present, so the service is only called for ids that had
            // been registered.
            bool test = false;
            lock (registerLock)
            {
                if (eventRegister.ContainsKey(eventId))
                {
                    test = true;
                    eventRegister.Remove(eventId);

                }
            }
            if (test)
            {
                // since eventRegister does not contain the eventId, all events to be caught, even though the eventId has been unregistered
                SilverServices.ClientEventsService.UnRegisterForEvent(
                    SilverServices.Context, clientEventsSessionID, eventId);
            }
        }

        public static void StartPooling()
        {
            lock (lockObject)
            {
                // Does nothing until a session has been registered successfully.
                if (!connected) return;
                if (!poolingEnabled)
                {
                    poolingEnabled = true;
                    // A due time of 0 runs DoWork at once; DoWork then replaces the periodic
                    // schedule with one-shot re-arms.
                    timer.Change(0, POOLING_INTERVAL);
                }
            }
        }

        public static void StopPooling()
        {
            lock (lockObject)
            {
                if (poolingEnabled)
                {
                    // A DoWork already in progress sees poolingEnabled false in its finally block
                    // and does not re-arm.
                    timer.Change(Timeout.Infinite, Timeout.Infinite);
                    poolingEnabled = false;
                }
            }
        }

        public static void Ping()
        {
            // Runs on the calling thread, with no UI-thread hop and no check of connected.
            SilverServices.ClientEventsService.Ping(SilverServices.Context, clientEventsSessionID);
        }

        public static bool IsPoolingEnabled
        {
            get
            {
                lock (lockObject)
                {
                    return poolingEnabled;
                }
            }
        }

        public static void GetNow()
        {
            //hack to prevent deadlock
            if (SilverDispatcher.IsOnUIThread)
            {
                SilverDispatcher.StartThread(GetNow);
                return;
            }

            lock (lockObject)
            {
                if (!connected) return;
            }
            // Runs outside the timer. DoWork still pauses the timer and, if polling is on, re-arms
            // it for a full 40 seconds, which pushes back the next scheduled poll.
            DoWork(null);
        }

        public static string ClientEventSessionId
        {
            get
            {
                return clientEventsSessionID;
            }
        }

        private static void DoWork(object state)
        {
            if (!IsApplicationContextValid()) return;

            // Pausing the timer keeps a slow service call from overlapping with the next tick.
            timer.Change(Timeout.Infinite, Timeout.Infinite);
            try
            {
                HandleEvents();
            }
            finally
            {
                lock (lockObject)
                {
                    // This sits in finally so that a failed fetch does not end polling. For
                    // example, a poll that starts at 0 s and takes 5 s leads to the next one at 45
                    // s.
                    if (poolingEnabled)
                        timer.Change(POOLING_INTERVAL, Timeout.Infinite);
                }
            }
        }

        /// <summary>
        /// A null or empty array does nothing; an event whose name has no registered bus is logged
        /// at debug level and dropped.
        /// </summary>
        private static void SendNotificationsForEvents(DataPair[] events)
        {
            if (events != null && events.Length > 0)
            {
                foreach (DataPair pair in events)
                {
                    if (eventRegister.ContainsKey(pair.Name))
                    {
                        NotificationBusRepository.Send(eventRegister[pair.Name], pair.OutputValue);
                    }
                    else
                    {
                        log.LogDebug(null, "No bus registered for event {0}.", pair.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Holds only 0 or 1 and acts as a busy flag: a caller that finds it at 1 returns at once
        /// without fetching and without waiting.
        /// </summary>
        private static int accessCount = 0;
        private static void HandleEvents()
        {
            //hack to prevent deadlock
            if (SilverDispatcher.IsOnUIThread)
            {
                SilverDispatcher.StartThread(HandleEvents);
                return;
            }

            lock (lockObject)
            {
                if (accessCount > 0)
                {
                    log.LogDebug(null, "Handle Events exiting, accountCount = {0}", accessCount);
                    return;
                }
                // The check and the set happen under the same lock, so only one thread can pass.
                Interlocked.Exchange(ref accessCount, 1);
            }
            try
            {
                log.LogDebug(null, "getting events for session {0}", clientEventsSessionID);
                DataPair[] events = SilverServices.ClientEventsService
                    .GetEventsForSession(SilverServices.Context, clientEventsSessionID);
                // A null result is logged as zero events; SendNotificationsForEvents checks for it.
                log.LogDebug(null, "{0} events were received. Processing events now.", events == null ? 0 : events.Length);
                SendNotificationsForEvents(events);

                // Set only when the service call returned without throwing.
                SilverUtils.IsSHMAvailable = true;
            }
            finally
            {
                lock (lockObject)
                {
                    // Reset in finally so that an exception from the fetch does not block every
                    // later poll.
                    Interlocked.Exchange(ref accessCount, 0);
                }
            }
        }

        /// <summary>
        /// Returns false while the application shuts down, and stops polling as a side effect.
        /// </summary>
        private static bool IsApplicationContextValid()
        {
            if (SilverUtils.IsApplicationShutingDown)
            {
                StopPooling();
                return false;
            }
            else return true;
        }

        public static void RestoreSession()
        {
            string[] events = null;

            lock (registerLock)
            {
                // The keys are copied so the lock is not held during the service calls below.
                events = eventRegister.Keys.ToArray();
            }

            SilverServices.ResetClientEventsService();


            // Reuses the existing session id, unlike Initialize, and re-registers every known
            // event id in one call.
            SilverServices.ClientEventsService.RegisterSession(SilverServices.Context, clientEventsSessionID);
            SilverServices.ClientEventsService.RegisterForEvents(SilverServices.Context, clientEventsSessionID, events);


            //ok on a browser refresh, the pooling stops, I do not know why
            timer.Change(250, Timeout.Infinite);
        }
    }
}
