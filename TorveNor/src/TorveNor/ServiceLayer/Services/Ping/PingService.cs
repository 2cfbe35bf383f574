/*
 * Ping always returns true without reading a user context or any data. A successful reply
 * therefore only shows that the service is reachable and answering.
 */
using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Ping
{
    [AutoRegisterService("PingService", typeof(IPingService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class PingService : IPingService
    {
        /// <summary>Answers: the server is up.</summary>
        public bool Ping()
        {
            return true;
        }
    }
}
