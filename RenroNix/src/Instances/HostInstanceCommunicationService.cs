/*
 * Lets a host instance restart its control instance when asked over a TCP service.
 * HostInstanceCommunicationService stops the control instance and starts it again, as a managed or
 * an unmanaged instance depending on the server type, and keeps
 * HostInstance.IsRestartingControlInstance set while it does. HostInstanceCommunicationServiceHost
 * opens and closes the single WCF host that exposes that service. Open throws if the host is
 * already open, and Close does nothing before Open.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using ZenreLia.Utilities;
using System.ServiceModel.Channels;
using TorveNor.ServiceLayer;
using TorveNor;
using System.ServiceModel.Dispatcher;
using RenroNix.Instances.Implementations;
using TorveNor.ServiceLayer.Utilities;
using System.IO;
using TorveNor.Utilities;
using System.Runtime.ExceptionServices;

namespace RenroNix.Instances
{
    using ServiceHost = System.ServiceModel.ServiceHost;
    /// <summary>
    /// One service object serves every call, and calls may run concurrently without a
    /// synchronization context, so the static flags on HostInstance are the only state they share.
    /// </summary>
    [ServiceBehavior(AutomaticSessionShutdown = true, UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class HostInstanceCommunicationService : IHostInstanceCommunicationService
    {
        public void RestartControlInstance()
        {
            // Clears any pending restart request and marks the restart as under way before the
            // control instance is stopped.
            HostInstance.RestartTriggered = false;
            HostInstance.IsRestartingControlInstance = true;
            //Stop instance
            InstancesManager.Instance.Stop("Decisions.CONTROLINSTANCE");
            // The finally clears the in-progress flag even when starting the new instance throws.
            try
            {
                InstanceParameters controlInstanceParameters;
                //Restart
                if (Settings.GetSettings().ServerType == ServerType.ControlAndHostInstance)
                {
                    // With ServerType ControlAndHostInstance the control instance is started as
                    // InstanceType.ControlInstance. Any other server type takes the else branch
                    // and starts an UnmanagedInstance with otherwise identical parameters. In both
                    // branches the port is -1 when SocketsService has no server port.
                    controlInstanceParameters = new InstanceParameters(
                    "Decisions.CONTROLINSTANCE", //instance name = appdomain name
                    Path.Combine(Settings.GetSettings().InstanceBaseDirectory, "Control"),
                    Settings.GetSettings().GetDatabaseConnectionString(),
                    InstanceType.ControlInstance,
                    ".\\Logs\\",
                    Settings.GetSettings().ControlInstanceEndpoints,
                    Settings.GetSettings().VirtualDirectoryName,
                    SocketsService.Instance.ServerPort ?? -1
                    );

                    InstancesManager.Instance.Start<ControlInstance>(controlInstanceParameters);
                }
                else
                {
                    controlInstanceParameters = new InstanceParameters(
                    "Decisions.CONTROLINSTANCE", //instance name = appdomain name
                    Path.Combine(Settings.GetSettings().InstanceBaseDirectory, "Control"),
                    Settings.GetSettings().GetDatabaseConnectionString(),
                    InstanceType.Unmanaged,
                    ".\\Logs\\",
                    Settings.GetSettings().ControlInstanceEndpoints,
                    Settings.GetSettings().VirtualDirectoryName,
                    SocketsService.Instance.ServerPort ?? -1
                    );
                    InstancesManager.Instance.Start<UnmanagedInstance>(controlInstanceParameters);
                }
            }
            finally
            {
                HostInstance.IsRestartingControlInstance = false;
            }
        }

        public void NotifyControlInstanceStarted()
        {
            // Clears the flag when notice comes that the control instance has started.
            HostInstance.IsRestartingControlInstance = false;
        }

        public void NotifyToRestartControlInstance()
        {
            RestartControlInstance();
        }
    }
    public static class HostInstanceCommunicationServiceHost
    {
        /// <summary>
        /// Null until Open runs.
        /// </summary>
        static ServiceHost hostInstanceCommunicationServiceHost;
        public static void Open()
        {
            if (hostInstanceCommunicationServiceHost != null)
                throw new Exception("HostInstanceCommunicationService is already open");

            hostInstanceCommunicationServiceHost = new ServiceHost(new HostInstanceCommunicationService());
            // Behaviors go into the description before the host opens, because WCF reads them when
            // Open is called.
            hostInstanceCommunicationServiceHost.Description.Behaviors.Add(new UnHandledErrorCatcherBehavior());
            hostInstanceCommunicationServiceHost.Description.Behaviors.Add(new CleanUserContextOnExitBehavior());
            // NetTcpBinding with SecurityMode.None applies no transport or message security, and
            // the address comes from settings.
            hostInstanceCommunicationServiceHost.AddServiceEndpoint(typeof(IHostInstanceCommunicationService), new NetTcpBinding(SecurityMode.None), Settings.GetSettings().GetHostInstanceCommunicationUrl());
            hostInstanceCommunicationServiceHost.Open();
            new Log("Server").LogDebug(null, "InstanceManagerService service hosted on " + Settings.GetSettings().GetHostInstanceCommunicationUrl());
        }

        public static void Close()
        {
            // Returns without doing anything if Open never ran.
            if (hostInstanceCommunicationServiceHost == null)
                return;

            hostInstanceCommunicationServiceHost.Close();
            new Log("Server").LogDebug(null, "InstanceManagerService service closed");
        }
    }
}
