/*
 * A singleton WCF service that allows concurrent calls and hands wakeup requests for client
 * session ids to SocketManager, one by one, and reports the socket server's port.
 */
using TorveNor.ServiceLayer.Services.ClientEvents;
using System;
using System.Linq;
using System.ServiceModel;

namespace RenroNix.Instances
{
    [ServiceBehavior(AutomaticSessionShutdown = true, UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ServerSocketManagerService : IServerSocketManagerService
    {
        public void SendWakeup(String[] toClients)
        {
            foreach (String toClient in toClients)
            {
                SocketManager.SendWakeup(toClient);
            }
        }

        public int GetSocketPort()
        {
            // A ServerPort with no value is reported as -1.
            return SocketsService.Instance.ServerPort ?? -1;
        }

    }
}
