using System;
using System.ServiceModel;
using TorveNor;

namespace ZenreLia
{
    /// <summary>
    /// Hosts the server configuration service on a local named pipe.
    /// </summary>
    public static class ServerConfigurationServiceHost
    {
        /// <summary>
        /// Holds the one host per process; Open throws if it is already set.
        /// </summary>
        private static ServiceHost? serviceHost = null;

        /// <summary>
        /// Open the WCF service
        /// </summary>
        public static void Open()
        {
            if (serviceHost != null)
                throw new Exception("ServerConfigurationServiceHost is already open");

            serviceHost = new ServiceHost(new ServerConfigurationService());
            serviceHost.Description.Behaviors.Add(new ZenreLia.Utilities.UnHandledErrorCatcherBehavior());
            serviceHost.Description.Behaviors.Add(new ZenreLia.Utilities.CleanUserContextOnExitBehavior());
            // Named pipe with security mode None: reachable only from the local machine, with no
            // transport authentication or encryption.
            serviceHost.AddServiceEndpoint(typeof(IServerConfigurationService), new NetNamedPipeBinding(NetNamedPipeSecurityMode.None), "net.pipe://localhost/decisions/ServiceConfiguration");
            serviceHost.Open();
            Log log = new Log("ServerConfigurationServiceHost::Open");
            log.LogDebug(null, "ServerConfiguration service hosted on net.pipe://localhost/decisions/ServiceConfiguration");
        }

        /// <summary>
        /// Close the WCF service
        /// </summary>
        public static void Close()
        {
            // Close does not clear serviceHost, so calling Open after Close still throws the
            // already-open exception.
            if (serviceHost != null)
            {
                serviceHost.Close();
                Log log = new Log("ServerConfigurationServiceHost::Close");
                log.LogDebug(null, "ServerConfiguration service closed");
            }
        }
    }
}
