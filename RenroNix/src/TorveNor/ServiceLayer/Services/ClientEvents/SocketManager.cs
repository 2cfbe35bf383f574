/*
 * Keeps a registry of connected sockets keyed by UniqueID, plus a snapshot list that is rebuilt on
 * every change so readers can iterate without the lock. Adding a socket sends it a welcome packet
 * carrying its Guid. Removing one disconnects it and tells that instance's client-events service
 * the session ended. A one-shot timer runs a heartbeat pass over the snapshot 20 seconds after
 * being armed and rearms itself after each pass. Wakeups go to the first ServerSocket that accepts
 * the session id. TerminateAll raises a shutdown flag that turns the public entry points into
 * no-ops while it disconnects everything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorveNor.ServiceLayer.Services.ClientEvents;
using TorveNor;
using TorveNor.ServiceLayer;
using RenroNix.Instances.Implementations;
using System.Threading;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ClientEvents
{
    public static class SocketManager
    {
        private static Log log = new Log("ClientEvents");

        /// <summary>
        /// The registry itself; it is read and written only under lockObject.
        /// </summary>
        private static Dictionary<Guid,SocketClient> sockets = new Dictionary<Guid, SocketClient>();
        /// <summary>
        /// Copy of sockets.Values that SocketsChanged replaces as a whole object. Process and
        /// GetSockets read it without the lock, so it is never changed in place.
        /// </summary>
        private static List<SocketClient> _lstSockets = new List<SocketClient>();
        private static object lockObject = new object();
        /// <summary>
        /// Set to 1 while Process is running a heartbeat pass; it is set and cleared with
        /// Interlocked.
        /// </summary>
        private static int isSendingHeartbeat = 0;

        private static Timer heartBeatTimer;
        /// <summary>
        /// True once a due time has been scheduled, so SocketsChanged does not push an already
        /// scheduled heartbeat further back.
        /// </summary>
        private static volatile bool isTimerArmed = false;

        /// <summary>
        /// While true, adding, removing, welcome, heartbeat and wakeup calls return without acting.
        /// </summary>
        private static volatile bool isProcessThreadShutingDown = false;
        
        static SocketManager()
        {
            // Created with no due time, so nothing fires until SetTimerOn is first called.
            heartBeatTimer = new Timer(Process);
        }

        /// <summary>
        /// Add the socket connection to the monitored list.
        /// </summary>
        /// <param name="socket"></param>
        public static void AddSocket(ServerSocket socket)
        {
            if (isProcessThreadShutingDown)
                return;

            lock (lockObject)
            {
                // Dictionary.Add throws on a duplicate UniqueID, and then no snapshot refresh or
                // welcome happens.
                sockets.Add(socket.UniqueID, socket);
                // Rebuilds the snapshot and arms the heartbeat timer if it is not already armed.
                SocketsChanged();
                SendWelcome(socket);
            }
        }

        /// <summary>
        /// Remove the socket from the monitored list of connections.
        /// </summary>
        /// <param name="socket"></param>
        public static void RemoveSocket(SocketClient socket)
        {
            if (isProcessThreadShutingDown)
                return;

            lock (lockObject)
            {
                sockets.Remove(socket.UniqueID);
                // Disconnect errors are swallowed so the snapshot refresh and the client-events
                // notification still happen.
                try
                {
                    socket.Disconnect();
                }
                catch
                {
                }

                SocketsChanged();

                // Only server sockets with an instance name are reported, and the call runs under
                // a system user context.
                if (!String.IsNullOrEmpty(socket.InstanceName) && socket is ServerSocket)
                {

                    using (new DisposableUserContext(new SystemUserContext())) 
                    {
                        try
                        {
                            var service = ClientEventsServiceManager.GetService(socket.InstanceName);
                            service.Disconnected((socket as ServerSocket).ClientSessionId);
                        }
                        catch (Exception e)
                        {
                            // A failed notification is logged; the socket stays removed.
                            log.LogError(e);
                        }
                    }
                    
                }

            }

        }

        /// <summary>
        /// Handle the list of sockets being changed.
        /// </summary>
        private static void SocketsChanged()
        {
            // A heartbeat pass that already captured the old list keeps iterating it, unaffected
            // by this swap.
            Interlocked.Exchange(ref _lstSockets, new List<SocketClient>(sockets.Values));
            if (_lstSockets.Count > 0)
            {
                // The timer is not armed while a pass runs, because Process rearms itself in its
                // finally block.
                if (isSendingHeartbeat == 0 && !isTimerArmed)
                    SetTimerOn();
            }
            else
            {
                SetTimerOff();
            }
        }

        private static void SetTimerOn()
        {
            isTimerArmed = true;
            // One-shot: fires Process once after 20 seconds with no period; repetition comes from
            // Process calling SetTimerOn again.
            heartBeatTimer.Change(20000, Timeout.Infinite);
        }

        private static void SetTimerOff()
        {
            isTimerArmed = false;
            heartBeatTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Thread function for sending the heartbeat messages.
        /// </summary>
        private static void Process(object state)
        {
            // During TerminateAll a firing exits here without rearming.
            if (isProcessThreadShutingDown)
                return;
            
            Interlocked.Exchange(ref isSendingHeartbeat, 1);
            // Cancels any pending firing while this pass runs.
            heartBeatTimer.Change(Timeout.Infinite, Timeout.Infinite);

            try
            {
                List<SocketClient> lWorkingSockets = null;
                // Takes the snapshot reference once, so a concurrent SocketsChanged cannot change
                // the list during the loop.
                Interlocked.Exchange(ref lWorkingSockets, _lstSockets);
                if (lWorkingSockets != null && lWorkingSockets.Count > 0)
                {
                    foreach (SocketClient socket in lWorkingSockets)
                    {
                        try
                        {
                            // Each socket is sent to separately; one failed send is logged and the
                            // rest still get a heartbeat.
                            SendHeartbeat(socket);
                        }
                        catch(Exception e)
                        {
                            log.LogError(e);
                        }
                    }
                }
            }
            finally
            {
                Interlocked.Exchange(ref isSendingHeartbeat, 0);
                // Rearms for the next pass 20 seconds after this one ends, even if the pass threw.
                SetTimerOn();
            }
        }

        public static void TerminateAll()
        {
            try
            {

                // Makes the other entry points return early while the sockets are being
                // disconnected.
                isProcessThreadShutingDown = true;

                SetTimerOff();

                lock (lockObject)
                {
                    // Iterates the snapshot list and ignores disconnect errors from each socket.
                    foreach (SocketClient socket in _lstSockets)
                    {
                        try
                        {
                            socket.Disconnect();
                        }
                        catch
                        {
                        }
                    }

                    sockets.Clear();
                }
            }
            catch
            { 
            }

            // Clears the flag so the manager accepts sockets again.
            isProcessThreadShutingDown = false;
        }

        public static void SendWelcome(SocketClient client)
        {
            if (client == null)
                return;

            if (isProcessThreadShutingDown)
                return;

            // Payload of 16 bytes: the client's UniqueID Guid as a byte array.
            DataPacket pckt = new DataPacket(MessageTypes.Welcome, 16);
            pckt.Buffer = client.UniqueID.ToByteArray();
            client.Send(pckt);
        }

        /// <summary>
        /// Send a heartbeat message to the client
        /// </summary>
        /// <param name="client"></param>
        public static void SendHeartbeat(SocketClient client)
        {
            if (client == null)
                return;

            if (isProcessThreadShutingDown)
                return;

            // Heartbeat and wakeup packets carry an empty payload; the message type alone is the
            // signal.
            DataPacket pckt = new DataPacket(MessageTypes.Heartbeat, 0);
            pckt.Buffer = new byte[0];
            client.Send(pckt);
        }

        /// <summary>
        /// Send a wakeup message to a clientt
        /// </summary>
        /// <param name="clientSessionId"></param>
        public static Boolean SendWakeup(String clientSessionId)
        {
            if (isProcessThreadShutingDown)
                return false;

            // Works on a copy of the snapshot, without taking the lock.
            List<SocketClient> allSockets = GetSockets();
            if (allSockets.Count == 0) log.LogDebug("there are no sockets, clientSessionId = " + clientSessionId);
            
            foreach (SocketClient socket in allSockets)
            {
                ServerSocket ss = socket as ServerSocket;
                // Only the first ServerSocket whose CanSendTo accepts the session gets the wakeup;
                // later matches are not tried.
                if (ss != null && ss.CanSendTo(clientSessionId))
                {
                    log.LogDebug("sending wakeup signal to socket {0}, clientSessionId = {1}", ss, clientSessionId);
                    return SendWakeup(ss);
                }
                if (ss == null)
                {
                    log.LogDebug("socket {0} is not a ServerSocket, clientSessionId = {1}", socket, clientSessionId);
                }
                else
                {
                    log.LogDebug("socket {0} cannot send to clientSessionId {1}", ss, clientSessionId);
                }
            }

            // False when no socket accepts the session id, including when none are connected.
            return false;
        }

        /// <summary>
        /// Send a wakeup message to a client  
        /// </summary>
        /// <param name="client"></param>
        public static Boolean SendWakeup(SocketClient client)
        {
            if (client == null)
                return false;

            if (isProcessThreadShutingDown)
                return false;

            DataPacket pckt = new DataPacket(MessageTypes.Wakeup, 0);
            pckt.Buffer = new byte[0];
            client.Send(pckt);
            return true;
        }

        /// <summary>
        /// Find the specific client socket
        /// </summary>
        /// <param name="clientId"></param>
        /// <returns></returns>
        public static SocketClient GetSocket(Guid clientId)
        {
            SocketClient result = null;
            lock (lockObject)
            {
                // An unknown id yields null.
                if (sockets.ContainsKey(clientId))
                    result = sockets[clientId];

            }
            return result;
        }

        /// <summary>
        /// Get a list of connected client sockets.
        /// </summary>
        /// <returns></returns>
        public static List<SocketClient> GetSockets()
        {
            // Returns a new list, so callers can change it without touching the shared snapshot.
            return _lstSockets.ToList();
        }
    }
}
