/*
 * Hosts one InstanceManagerService object on a local named-pipe endpoint with no transport
 * security. Error-catching and user-context cleanup behaviors are added before the host opens.
 * Open and Close act on a single static host shared across the process.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using ZenreLia.Utilities;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.ServiceLayer.Services.ServiceManagement;
using TorveNor;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace RenroNix.Instances
{
    using ServiceHost = System.ServiceModel.ServiceHost;
    public static class InstanceManagerServiceHost
    {
        private static ServiceHost instanceManagerServiceHost = null;

        #region Open/Close Host

        public static void Open()
        {
            // A second Open while the host field is set throws instead of creating another host on
            // the same pipe address.
            if(instanceManagerServiceHost != null)
                throw new Exception("InstanceManagerService is already open");

            instanceManagerServiceHost = new ServiceHost(new InstanceManagerService());
            // Behaviors must be in the description before Open, because the host builds its
            // runtime from the description at that point.
            instanceManagerServiceHost.Description.Behaviors.Add(new UnHandledErrorCatcherBehavior());
            instanceManagerServiceHost.Description.Behaviors.Add(new CleanUserContextOnExitBehavior());

            // InstanceManagerService Endpoint
            instanceManagerServiceHost.AddServiceEndpoint(
                typeof(IInstanceManagerService),
                new NetNamedPipeBinding(NetNamedPipeSecurityMode.None),
                "net.pipe://localhost/decisions/InstanceManagerService");

            instanceManagerServiceHost.Open();
            new Log("Server").LogDebug(null, "InstanceManagerService service hosted on net.pipe://localhost/decisions/InstanceManagerService");
        }

        public static void Close()
        {
            // Closing before any Open does nothing.
            if(instanceManagerServiceHost == null)
                return;

            instanceManagerServiceHost.Close();

            new Log("Server").LogDebug(null, "InstanceManagerService service closed");
        }

        #endregion
    }
}
