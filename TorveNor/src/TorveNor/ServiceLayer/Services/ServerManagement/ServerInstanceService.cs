using System;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ServerManagement
{
    /// <summary>
    /// Which server hosts which instance. Its rows (server_instances, with their Instance and Server)
    /// come through the ORM, which is not yet in this build: until it is, both queries say so.
    /// </summary>
    public class ServerInstanceService
    {
        public static readonly ServerInstanceService Instance = new ServerInstanceService();

        public ServerInstances[] GetServerIntancesForUser(AbstractUserContext userContext, string userEmail)
        {
            throw new InvalidOperationException("server instances of " + userEmail + " are read through the ORM, which this build does not have yet");
        }

        public Server GetServerHostingInstance(AbstractUserContext userContext, string instanceName)
        {
            throw new InvalidOperationException("the server hosting " + instanceName + " is read through the ORM, which this build does not have yet");
        }
    }
}
