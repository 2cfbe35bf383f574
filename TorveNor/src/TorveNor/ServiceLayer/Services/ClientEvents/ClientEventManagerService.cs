/*
 * Keeps per-session event queues in memory and hands them out by polling. A session is registered,
 * then subscribes to event names; the static RaiseEvent appends the event's data to the list of
 * every session subscribed to that name; GetEventsForSession copies out the waiting data and
 * empties those lists. All of this shares the one sessions dictionary, and every read or write of
 * it happens under a lock on that dictionary. Startup registers the single Instance with
 * ServicesHolder, which is the object RaiseEvent writes to.
 */
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ClientEvents
{
    /// <summary>
    /// The client events of this instance: a client session registers for event names, and each event raised with one
    /// of those names waits for the session until it asks for its events.
    /// </summary>
    [AutoRegisterService("ClientEventsService", typeof(IClientEventsService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class ClientEventManagerService : IClientEventsService
    {
        /// <summary>
        /// The one object whose sessions RaiseEvent fills; RaiseEvent is static and always goes
        /// through this field.
        /// </summary>
        public static readonly ClientEventManagerService Instance = new ClientEventManagerService();
        private static readonly Log log = new Log("ClientEvents");

        // client session id -> event name -> the data of the events raised since the session last asked
        private readonly Dictionary<string, Dictionary<string, List<object>>> sessions = new Dictionary<string, Dictionary<string, List<object>>>();

        /// <summary>Makes this instance's client events service the one its in-process callers get (ServicesHolder).</summary>
        public static void Startup()
        {
            // Registers the same Instance that RaiseEvent writes to, so in-process callers read
            // the queues that raised events land in.
            ServicesHolder.RegisterService(typeof(IClientEventsService), Instance);
            log.LogDebug(null, "client events service started in {0}", Settings.InstanceSettings.AppDomainName);
        }

        /// <summary>Queues the event for every session registered for its name.</summary>
        public static void RaiseEvent(string eventName, object data)
        {
            // An event whose name no session registered is dropped, not kept for later
            // subscribers. The same data object is added by reference to each subscribed session's
            // list.
            lock (Instance.sessions)
                foreach (Dictionary<string, List<object>> events in Instance.sessions.Values)
                    if (events.TryGetValue(eventName, out List<object> waiting)) waiting.Add(data);
        }

        public void RegisterSession(AbstractUserContext userContext, string clientSessionId)
        {
            // Registering an existing session again does nothing, so its subscriptions and waiting
            // events survive.
            lock (sessions)
                if (!sessions.ContainsKey(clientSessionId)) sessions[clientSessionId] = new Dictionary<string, List<object>>();
        }

        public void UnRegisterSession(AbstractUserContext userContext, string clientSessionId)
        {
            // Removing the session also discards its waiting events; an unknown id is ignored.
            lock (sessions) sessions.Remove(clientSessionId);
        }

        public void RegisterForEvents(AbstractUserContext userContext, string clientSessionId, string[] eventNames)
        {
            // Creates the session if needed, so the sessions[clientSessionId] indexer below finds
            // the key instead of throwing KeyNotFoundException.
            RegisterSession(userContext, clientSessionId);
            lock (sessions)
                foreach (string name in eventNames)
                    if (!sessions[clientSessionId].ContainsKey(name)) sessions[clientSessionId][name] = new List<object>();
        }

        public void UnRegisterForEvents(AbstractUserContext userContext, string clientSessionId, string[] eventNames)
        {
            // An unknown session is ignored.
            lock (sessions)
                if (sessions.TryGetValue(clientSessionId, out Dictionary<string, List<object>> events))
                    foreach (string name in eventNames) events.Remove(name);
        }

        /// <summary>The waiting events of those names, in the order raised; they no longer wait.</summary>
        public DataPair[] GetEventsForSession(AbstractUserContext userContext, string clientSessionId, string[] eventNames)
        {
            List<DataPair> result = new List<DataPair>();
            lock (sessions)
            {
                // An unknown session returns an empty array, not an error.
                if (!sessions.TryGetValue(clientSessionId, out Dictionary<string, List<object>> events)) return result.ToArray();
                foreach (string name in eventNames)
                {
                    // Names the session never registered are skipped.
                    if (!events.TryGetValue(name, out List<object> waiting)) continue;
                    // Results are grouped by name in eventNames order, and each group is in raised
                    // order. For example, with names {"b","a"}, where "a" was raised first and
                    // then "b", b's data comes first. AddRange evaluates the Select at once, so
                    // the Clear below cannot empty the result.
                    result.AddRange(waiting.Select(data => new DataPair(name, data)));
                    // Clearing inside the same lock means no RaiseEvent can add data between the
                    // copy and the clear.
                    waiting.Clear();
                }
            }
            return result.ToArray();
        }

        public void RegisterForEvent(AbstractUserContext userContext, string clientSessionId, string eventName)
        {
            RegisterForEvents(userContext, clientSessionId, new[] { eventName });
        }

        public void UnRegisterForEvent(AbstractUserContext userContext, string clientSessionId, string eventName)
        {
            UnRegisterForEvents(userContext, clientSessionId, new[] { eventName });
        }

        public void Ping(AbstractUserContext userContext, string clientSessionId)
        {
            // Also recreates a session that was unregistered, though with no subscriptions.
            RegisterSession(userContext, clientSessionId);
        }

        public DataPair[] GetEventsForSession(AbstractUserContext userContext, string clientSessionId)
        {
            string[] names;
            // Takes the names as a snapshot under the lock; the overload then locks again. Events
            // raised in between are still returned, but names registered in between are not.
            lock (sessions) names = sessions.TryGetValue(clientSessionId, out Dictionary<string, List<object>> events) ? events.Keys.ToArray() : new string[0];
            return GetEventsForSession(userContext, clientSessionId, names);
        }
    }
}
