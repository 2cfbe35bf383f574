/*
 * Restarts the control instance on request over the one-way service contract. It marks the host as
 * restarting, stops the instance named Decisions.CONTROLINSTANCE, starts it again with parameters
 * built from settings, then clears the flag. The server type decides how it comes back: as a
 * ControlInstance of resource type for interprocess processing, or otherwise as an
 * UnmanagedInstance.
 */
using System;
using System.IO;
using RenroNix.Instances.Implementations;
using ZenreLia.Utilities;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.ServiceLayer.Services.ServiceManagement;
using System.ServiceModel;

namespace RenroNix.Instances
{
    /// <summary>
    /// One shared service object takes calls concurrently, so two restart requests can overlap on
    /// the same instance.
    /// </summary>
    [ServiceBehavior(AutomaticSessionShutdown = true, UseSynchronizationContext = false,
        InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class InstanceManagerService : IInstanceManagerService
    {
        public void RestartControlInstance()
        {
            //force stop of Control instance
            HostInstance.IsRestartingControlInstance = true;
            InstancesManager.Instance.Stop("Decisions.CONTROLINSTANCE");

            if(Settings.GetSettings().ServerType == ServerType.InterprocessProcessing)
            {
                // Restart control instance
                InstanceParameters controlInstancesParameters = new InstanceParameters(
                    "Decisions.CONTROLINSTANCE",
                    Path.Combine(Settings.GetSettings().InstanceBaseDirectory, "Control"),
                    Settings.GetSettings().GetDatabaseConnectionString(),
                    InstanceType.Resource,
                    ".\\",
                    Settings.GetSettings().ControlInstanceEndpoints,
                    Settings.GetSettings().VirtualDirectoryName,
                    SocketsService.Instance.ServerPort ?? -1);

                // run control instance
                InstancesManager.Instance.Start<ControlInstance>(controlInstancesParameters);
            }
            else
            {
                // Same arguments as the branch above except the instance type; a missing socket
                // server port is passed as -1 in both branches.
                InstanceParameters engineInstancesParameters = new InstanceParameters(
                    "Decisions.CONTROLINSTANCE",
                    Path.Combine(Settings.GetSettings().InstanceBaseDirectory, "Control"),
                    Settings.GetSettings().GetDatabaseConnectionString(),
                    InstanceType.Unmanaged,
                    ".\\",
                    Settings.GetSettings().ControlInstanceEndpoints,
                    Settings.GetSettings().VirtualDirectoryName,
                        SocketsService.Instance.ServerPort ?? -1);

                // run control instance as unmanaged instance
                InstancesManager.Instance.Start<UnmanagedInstance>(engineInstancesParameters);
            }

            // Cleared only after Start returns, so the flag stays set for the whole stop and
            // start.
            HostInstance.IsRestartingControlInstance = false;
        }
    }
}
