using System;
using System.ServiceModel;

namespace TorveNor.ServiceLayer.Services.ClientEvents
{
    /// <summary>
    /// The server socket manager: wakes client sessions and tells the push port.
    /// </summary>
    [ServiceContract]
    public interface IServerSocketManagerService
    {
        [OperationContract]
        void SendWakeup(String[] toClients);

        [OperationContract]
        int GetSocketPort();
    }
}
