/*
 * Manages town house user instances as Windows services. Starting installs the service on first
 * use, with a dependency on ServiceHostManager, and then starts it. Stopping waits until the
 * service has stopped. Uninstalling removes a stopped service and marks the instance disabled with
 * the control instance. Calls must go stop before uninstall, because uninstall throws while the
 * service reports Running. A shared instance is exposed through Instance, although the public
 * constructor also allows others.
 */
using System;
using System.ServiceProcess;
using TorveNor;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ServerManagement;
using TorveNor.Utilities;
using RenroNix.Instances.Implementations;


namespace RenroNix.Instances
{
    class TownhouseInstancesManager : InstancesManager
    {
        private readonly Log log = new Log("TownhouseInstancesManager");

        private static TownhouseInstancesManager instance = new TownhouseInstancesManager();
        public static TownhouseInstancesManager Instance { get { return instance; } }

        public TownhouseInstancesManager() { }

        public override void StartUserInstance(InstanceParameters parameters)
        {
            // BeforeStart receives the UserInstance type name before any install or start of the
            // service.
            string instanceClassName = typeof(UserInstance).FullName;
            this.BeforeStart(instanceClassName, parameters);

            log.Debug("starting instance '{0}'", parameters.AppDomainName);

            // if service is not installed, install it.
            if (!this.IsInstanceInstalled(parameters.AppDomainName))
            {
                // Only a missing service is installed, so repeated starts reuse the existing
                // installation.
                InstanceServiceUtil.Install(parameters.AppDomainName, new[] { "ServiceHostManager" });
            }

            InstanceServiceUtil.Start(parameters.AppDomainName);
        }

        public override void StopUserInstance(InstanceParameters parameters)
        {
            if (parameters == null)
                throw new ArgumentNullException("parameters");
            if (string.IsNullOrEmpty(parameters.AppDomainName))
                throw new Exception("AppDomainName cannot be null nor empty");

            log.Debug("stopping instance '{0}'", parameters.AppDomainName);

            // Waits until the service has stopped.
            InstanceServiceUtil.Stop(parameters.AppDomainName, waitForStopped: true);
            // AfterStopped runs only after Stop has returned, having waited for the service to
            // stop.
            AfterStopped(parameters.AppDomainName);
        }

        /// <summary>
        /// Uninstalls the service.
        /// NOTE: Instance must be already stopped by calling StopUserInstance otherwise
        /// the uninstall will fail.
        /// </summary>
        /// <param name="parameters"></param>
        public void UninstallUserInstance(InstanceParameters parameters)
        {
            if (parameters == null)
                throw new ArgumentNullException("parameters");
            if (string.IsNullOrEmpty(parameters.AppDomainName))
                throw new Exception("AppDomainName cannot be null nor empty");

            log.Debug("uninstalling instance '{0}'", parameters.AppDomainName);

            // Uses the same check as IsInstanceRunning, so a status that cannot be read counts as
            // not running and the uninstall goes ahead.
            if (this.IsInstanceRunning(parameters.AppDomainName))
                throw new Exception("Instance can not be uninstalled when it is running");
            
            InstanceServiceUtil.Uninstall(parameters.AppDomainName);

            // Reached only after Uninstall returns. The status update is keyed by InstanceId
            // rather than the AppDomainName used for the service.
            ControlInstanceCommunicationProxy.SetUserInstanceStatus(parameters.InstanceId, InstanceStatus.Disabled, "Instance disabled");
        }

        public override bool IsInstanceRunning(string instanceName)
        {
            try
            {
                // Only Running counts. StartPending, Stopped and every other status return false,
                // and so does any exception thrown while reading the status.
                return InstanceServiceUtil.GetStatus(instanceName) == ServiceControllerStatus.Running;
            }
            catch
            {
                return false;
            }
        }

        public bool IsInstanceInstalled(string instanceName)
        {
            return InstanceServiceUtil.IsInstalled(instanceName);
        }
    }
}
