using TorveNor;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ServerManagement;
using TorveNor.ServiceLayer.Utilities;
using RenroNix.Instances;
using System;
using System.Threading;

namespace RenroNix.BootInitializers
{
    /// <summary>
    /// Creates the prototype instance and attaches it to this server when needed, then starts it.
    /// This runs only on the boot initializer instance host.
    /// </summary>
    public class StartPrototypeInstance : IBootInitializable
    {
        Log log = new Log("Start Prototype Instance");

        public int Ordinal => 8990;
        public InitializableHost[] Environments => new InitializableHost[1] { InitializableHost.BootInitializerInstanceHost };
        public InitializablePhase Phase => InitializablePhase.PreInit;
        public string Name => "Start Prototype Instance";

        public void Initialize()
        {
            // When the setting is off, nothing is created or started.
            if (!Settings.GetSettings().UsePrototypeInstance)
            {
                return;
            }

            SystemUserContext context = new SystemUserContext();
            // The system context is registered for the whole method. The finally block always
            // unregisters it, including when an exception is rethrown.
            UserContextHolder.Register(context);
            try
            {
                #region Create the Prototype Instance, if it doesn't exist

                TorveNor.ServiceLayer.Services.Folder.Folder instance = InstanceService.Instance.GetByID(context, "PROTOTYPE_INSTANCE_85F93B4F-7FC3-47E9-B437-CC59CA47336B");

                if (instance == null)
                {
                    // Creating the instance only when the lookup finds nothing keeps repeated
                    // boots from making duplicates.
                    instance = InstanceService.Instance.CreateInstance(UserContextHolder.GetCurrent(), "PROTOTYPE_INSTANCE_85F93B4F-7FC3-47E9-B437-CC59CA47336B", "PROTOTYPE_CONTRACT_97C035FC-258F-4BD7-A63B-F1EA713FD163", "InstanceDefaultSetupPrototype", "DecisionsInstancePrototype", ServersService.Instance.GetCurrentDatabaseServerName(context), "Default prototype instance");
                }

                // create a new server instance association to host this prototype instance
                ServerInstance serverInstance = ServerInstanceService.Instance.GetServerInstance(context, Settings.GetSettings().ServerName, "PROTOTYPE_INSTANCE_85F93B4F-7FC3-47E9-B437-CC59CA47336B");
                if (serverInstance == null)
                {
                    ServerInstanceService.Instance.AssignInstanceToServer(context, Settings.GetSettings().ServerName, "PROTOTYPE_INSTANCE_85F93B4F-7FC3-47E9-B437-CC59CA47336B");
                    // The association is read back after assigning, so the code below works with
                    // the stored record.
                    serverInstance = ServerInstanceService.Instance.GetServerInstance(context, Settings.GetSettings().ServerName, "PROTOTYPE_INSTANCE_85F93B4F-7FC3-47E9-B437-CC59CA47336B");
                }

                // need to ensure that the server instance status isn't saved into prototype database
                serverInstance.SetStatus(InstanceStatus.Unknown, false);

                #endregion

                // ok, instance exists - check the licensing status and try to start it up
                bool shouldBeStarted = PrototypeInstanceController.Instance.ShouldBeStarted();
                if (shouldBeStarted)
                {
                    // we want to start the prototype instance on licensing server, if it's not already running.
                    TryToStartServerInstance(serverInstance);
                    /// after TryToStartServerInstance() call, the instance could be in the following states:
                    /// 
                    /// InstanceStatus.Stopped - unable to start the instance due to an error
                    ///             InstanceStatus.Initializing - instance has been started and still initializing
                    ///             InstanceStatus.Running - instance has been successfully started
                    /// 
                    /// Let's test if the status of server instance is equal to InstanceStatus.Initializing.
                    /// If it is, then wait for InstanceStatus.Running signal while initializing the prototype instance
                    /// up to 300 seconds, checking every 10 seconds. After this delay continue
                    /// working.
                    /// 
                    InstanceStatus status = InstanceStatus.Initializing;
                    // Polls for up to 300 seconds in 10-second steps, which is at most 30 checks.
                    // The loop ends early once the status is anything other than Initializing. On
                    // timeout it carries on without an error.
                    int maxRunTime = 300;
                    while (maxRunTime > 0 && InstanceStatus.Initializing == (status = ServerInstanceService.Instance.GetServerInstanceStatus(context, serverInstance.ServerInstanceId)))
                    {
                        int timeOutInSec = 10;
                        Thread.Sleep(TimeSpan.FromSeconds(timeOutInSec));
                        maxRunTime -= timeOutInSec;
                    }
                }

                // AfterStart runs whether or not a start was attempted.
                PrototypeInstanceController.Instance.AfterStart();
            }
            catch (Exception ex)
            {
                log.Error(ex, string.Format("Error starting prototype instance '{0}'", "InstanceDefaultSetupPrototype"));
                // The error is rethrown after logging, so boot sees the failure.
                throw;
            }
            finally
            {
                UserContextHolder.UnRegister(context, true);
            }
        }

        /// <summary>
        /// The Running and Initializing checks throw, and the catch then marks the instance Stopped
        /// and rethrows. Calling this on a live instance therefore fails the boot.
        /// </summary>
        private void TryToStartServerInstance(ServerInstance serverInstance)
        {
            if (serverInstance == null)
                throw new ArgumentNullException("serverInstance");

            try
            {
                if (serverInstance.Status == InstanceStatus.Running)
                    throw new Exception(string.Format("Instance {0} is running already", serverInstance.Instance.EntityName));

                if (serverInstance.Status == InstanceStatus.Initializing)
                    throw new Exception(string.Format("Instance {0} is starting already", serverInstance.Instance.EntityName));

                // The connection test can be skipped by a setting. When it runs, a failure is
                // handled by the catch below.
                if (!Settings.GetSettings().SkipEnforceDBExistsStep)
                {
                    TorveNor.Data.ORMapper.DatabaseDrivers.DatabaseDriversHelper.TestConnection(
                        Settings.GetSettings().DataBaseType,
                        serverInstance.InstanceData.GetDatabaseServerConnectionString(), null);
                }

                // The status is reset without saving before Initializing is set and saved.
                serverInstance.SetStatus(InstanceStatus.Unknown, false);
                log.Debug("starting instance '{0}'", serverInstance.Instance.EntityName);
                // need instance to create service instances while it's starting
                serverInstance.SetStatus(InstanceStatus.Initializing, true);

                // To start other service instances
                InstancesManager.Instance.StartUserInstance(serverInstance.InstanceData.GetInstanceParameters());
            }
            catch (Exception ex)
            {
                log.Error(ex, string.Format("Instance '{0}' could not be started at server '{1}'", serverInstance.InstanceName, serverInstance.ServerName));
                // The saved Stopped status includes the full exception text.
                serverInstance.SetStatus(InstanceStatus.Stopped, true,
                    string.Format("Failed to start at server '{0}' due to an error: {1}", serverInstance.ServerName, ex));
                throw;
            }
        }
    }
}
