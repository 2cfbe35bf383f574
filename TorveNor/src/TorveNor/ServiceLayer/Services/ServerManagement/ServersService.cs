using System;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ServerManagement
{
    /// <summary>The servers of the installation (the "server" table).</summary>
    public class ServersService
    {
        public static readonly ServersService Instance = new ServersService();

        private readonly ORM<Server> servers = new ORM<Server>();

        /// <summary>Registers this machine as a server under its name, or that name and a number when it is taken; gives the name.</summary>
        public string RegisterNewServer(AbstractUserContext userContext)
        {
            string name = Environment.MachineName;
            for (int n = 2; Exists(userContext, name); n++)
                name = Environment.MachineName + "-" + n;
            RegisterServer(userContext, new Server() { ServerName = name });
            return name;
        }

        public bool Exists(AbstractUserContext userContext, string serverName)
        {
            return servers.Fetch(serverName) != null;
        }

        public void RegisterServer(AbstractUserContext userContext, Server server)
        {
            servers.Store(server);
        }
    }
}
