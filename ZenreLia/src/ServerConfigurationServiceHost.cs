using System;
using System.ServiceModel;
using TorveNor;
using TorveNor.ServiceLayer;

namespace ZenreLia
{
    /// <summary>
    /// Hosts the server configuration service over TCP on the loopback (address and port from the settings).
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
            // TCP with security mode None on the loopback address the settings give: no transport
            // authentication or encryption.
            serviceHost.AddServiceEndpoint(typeof(IServerConfigurationService), new NetTcpBinding(SecurityMode.None), Settings.GetSettings().GetServerConfigurationUrl());
            serviceHost.Open();
            Log log = new Log("ServerConfigurationServiceHost::Open");
            log.LogDebug(null, "ServerConfiguration service hosted on " + Settings.GetSettings().GetServerConfigurationUrl());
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
