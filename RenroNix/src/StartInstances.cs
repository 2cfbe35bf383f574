/*
 * Moves instance records from an older table layout into instance folders and then starts all
 * instances, as a desktop-only boot step after the administrator password reset. Initialize runs
 * under a newly registered system user context. It first converts each old Instance row and its
 * ServerInstances links into InstanceService folders and ServerInstance records, then initializes
 * InstancesManager and starts the instances. The context is unregistered in a finally block, so it
 * is removed even when conversion or startup throws.
 */
using System;
using System.Linq;
using System.Web;
using TorveNor;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ServerManagement;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Utilities;
using RenroNix.Instances;

namespace RenroNix
{
    public class StartInstances :IBootInitializable
    {
        private Log log = new Log("BootInitialization");

        #region IBootInitializable Members

        public void Initialize()
        {
            SystemUserContext context = new SystemUserContext();
            // Registering makes this context the current one for the service calls below, and the
            // same object is also passed to InstanceService explicitly.
            UserContextHolder.Register(context);
            try
            {
                ConvertOldExistingInstances(context);
                InstancesManager.Initialize();
                InstanceService.Instance.StartAllInstances(context);
            }
            finally
            {
                UserContextHolder.UnRegister(context);
            }
        }

        // this method is to convert old instances from the previous versions to the new ones
        private void ConvertOldExistingInstances(SystemUserContext suc)
        {
            ORM<Instance> instanceOrm = new ORM<Instance>();
            ORM<ServerInstance> serverOrm = new ORM<ServerInstance>();
            ORM<ServerInstances> serverInstancesOrm = new ORM<ServerInstances>();

            var instances = instanceOrm.Fetch();
            foreach (Instance instance in instances)
            {
                // Each old row is recreated through AddInstance, and the returned id is used to
                // fetch the new folder that the server links are attached to.
                string id = InstanceService.Instance.AddInstance(suc, instance.EntityFolderID, instance.InstanceName, instance.DatabaseName, instance.DatabaseServerName, instance.EntityDescription);
                var instanceFolder = InstanceService.Instance.GetByID(suc, id);

                var servers = serverInstancesOrm.Fetch(typeof(ServerInstances),
                    new WhereCondition[] {new FieldWhereCondition("instance_id",QueryMatchType.Equals,instance.InstanceID)}, false, true)
                    as ServerInstances[];

                foreach (var serverInstance in servers)
                {
                    ServerInstance si = new ServerInstance(serverInstance.Server, instanceFolder);
                    si.Status = serverInstance.Status;
                    si.EntityFolderID = instanceFolder.FolderID;
                    // The new link is stored before the old one is deleted, and the old Instance
                    // row is deleted only after its links are moved, so rows converted in a
                    // completed pass are not found again on a later boot.
                    serverOrm.Store(si);
                    serverInstancesOrm.Delete(serverInstance);
                }

                instanceOrm.Delete(instance);
            }
        }
        public int Ordinal
        {
            get { return 9000; }
        }

        public InitializableHost[] Environments
        {
            get
            {
                return new[] { InitializableHost.DesktopInstance };
            }
        }

        public InitializablePhase Phase
        {
            get { return InitializablePhase.PostAdministratorPasswordReset; }
        }

        public string Name
        {
            get { return "Start User Instances"; }
        }

        #endregion
    
    }
}
