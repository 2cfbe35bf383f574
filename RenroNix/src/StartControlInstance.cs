/*
 * Service-host-manager boot step that starts the control instance. Both branches build the same
 * InstanceParameters from Settings and differ only in the InstanceType and the class passed to
 * InstancesManager.Start. A ServiceHost server type gets a managed ControlInstance, and any other
 * server type gets an UnmanagedInstance.
 */
using System.IO;
using TorveNor;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ServiceManagement;
using TorveNor.ServiceLayer.Utilities;
using RenroNix.Instances;
using RenroNix.Instances.Implementations;

namespace RenroNix
{
    public class StartControlInstance : IBootInitializable
    {
        private Log log = new Log("BootInitialization");
        public void Initialize()
        {
            InstanceParameters parameters;
            string serverUrl;

            // Settings.GetSettings is called again for each value rather than being read once into
            // a local.
            if (Settings.GetSettings().ServerType == ServerType.ServiceHost)
            {
                // With an InstanceBaseDirectory of C:\Inst the instance folder is C:\Inst\Control.
                // The port comes from SocketsService, started by OpenSocket, and -1 is passed when
                // ServerPort is null.
                parameters = new InstanceParameters("Decisions.CONTROLINSTANCE",
                    Path.Combine(Settings.GetSettings().InstanceBaseDirectory, "Control"),
                    Settings.GetSettings().GetDatabaseConnectionString(),
                    InstanceType.ControlInstance,
                    ".\\Logs\\",
                    Settings.GetSettings().ControlInstanceEndpoints,
                    Settings.GetSettings().VirtualDirectoryName, SocketsService.Instance.ServerPort ?? -1);
                log.LogDebug(null, "starting control instance");
                // The generic argument picks the implementation class started with these
                // parameters.
                InstancesManager.Instance.Start<ControlInstance>(parameters);
            }
            else
            {
                // Same values as the ServiceHost branch except InstanceType.UnmanagedInstance.
                parameters = new InstanceParameters("Decisions.CONTROLINSTANCE",
                    Path.Combine(Settings.GetSettings().InstanceBaseDirectory, "Control"),
                    Settings.GetSettings().GetDatabaseConnectionString(),
                    InstanceType.UnmanagedInstance,
                    ".\\Logs\\",
                    Settings.GetSettings().ControlInstanceEndpoints,
                    Settings.GetSettings().VirtualDirectoryName, SocketsService.Instance.ServerPort ?? -1);
                log.LogDebug(null, "starting control instance");
                // Starts the unmanaged implementation with the same instance name.
                InstancesManager.Instance.Start<UnmanagedInstance>(parameters);
            }
        }

        public int Ordinal
        {
            get { return 400; }
        }

        public InitializableHost[] Environments
        {
            get
            {
                return new InitializableHost[]
                {  
                    InitializableHost.ServiceHostManager,
                };
            }
        }

        public InitializablePhase Phase
        {
            get { return InitializablePhase.BOOT; }
        }

        public string Name
        {
            get { return "Start Control Instance"; }
        }
    }
}
