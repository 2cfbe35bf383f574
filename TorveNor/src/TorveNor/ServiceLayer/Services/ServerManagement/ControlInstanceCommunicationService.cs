using System;
using System.Linq;
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.Modules;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ServerManagement
{
    /// <summary>
    /// The control instance's communication service (ControlInstanceCommunicationProxy calls it): NetTcp at the
    /// settings' control instance communication URL, opened in the control instance by its initializable scan.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = true)]
    public class ControlInstanceCommunicationService : IControlInstanceCommunicationService, IInitializable
    {
        private static readonly Log log = new Log("Server");
        private static ServiceHost host;

        public void NotifyUserInstanceStarted(string instanceId)
        {
            SetUserInstanceStatus(instanceId, InstanceStatus.Running, "started");
        }

        /// <summary>Sets the status of the instance's server_instances row on this server.</summary>
        public void SetUserInstanceStatus(string instanceId, InstanceStatus status, string message)
        {
            ORM<ServerInstances> orm = new ORM<ServerInstances>();
            foreach (ServerInstances row in orm.Fetch(new WhereCondition[] {
                new FieldWhereCondition("instance_id", QueryMatchType.Equals, instanceId),
                new FieldWhereCondition("server_id", QueryMatchType.Equals, Settings.GetSettings().ServerName) }, false, true))
            {
                row.Status = status;
                orm.Store(row);
            }
            log.LogDebug(null, "instance {0}: {1} {2}", instanceId, status, message);
        }

        /// <summary>The installed modules (the folders under the modules folder), which every instance of the installation has.</summary>
        public string[] GetModulesForCurrentInstance(string instanceId)
        {
            return ModuleInstallationService.GetAllModulesFolders().Select(f => f.EntityName).ToArray();
        }

        public string GetInfrastructureAdminEmail()
        {
            return Settings.GetSettings().InfrastructureAdminEmail;
        }

        /// <summary>Opens the service in the control instance (managed or unmanaged); other instances call it.</summary>
        public void Initialize()
        {
            InstanceType type = Settings.InstanceSettings.TypeOfInstance;
            if (type != InstanceType.ControlInstance && type != InstanceType.Unmanaged) return;
            host = new ServiceHost(new ControlInstanceCommunicationService());
            host.AddServiceEndpoint(typeof(IControlInstanceCommunicationService), new NetTcpBinding(SecurityMode.None), Settings.GetSettings().GetControlInstanceCommunicationUrl());
            host.Open();
            AppDomain.CurrentDomain.DomainUnload += (sender, e) => Close(); // the instance stops or restarts: its port is let go
            log.LogDebug(null, "ControlInstanceCommunicationService hosted on " + Settings.GetSettings().GetControlInstanceCommunicationUrl());
        }

        public static void Close()
        {
            if (host == null) return;
            host.Close();
            host = null;
        }
    }
}
