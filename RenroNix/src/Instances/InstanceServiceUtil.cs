/*
 * Controls the Windows services that each run one instance, and calls the host instance over WCF.
 * HostInstanceCommunicationProxy opens a fresh unsecured net.tcp channel for each call, invokes
 * one operation, logs and rethrows any failure, and always disposes the channel.
 * InstanceServiceUtil installs and uninstalls a per-instance service by setting InstallInfo and
 * then running this assembly's installers, which read that static property while they are built.
 * It also starts, stops and queries those services by a name derived from the instance name.
 */
using System;
using System.Reflection;
using System.Linq;
using System.Configuration.Install;
using System.ServiceProcess;
using TorveNor.ServiceLayer;
using System.ServiceModel.Channels;
using System.ServiceModel;
using TorveNor;

namespace RenroNix.Instances
{
    internal static class HostInstanceCommunicationProxy
    {
        internal static void RestartControlInstance()
        {
            // The proxy is created outside the try, so a failure while building it propagates
            // without being logged or cleaned up here.
            var proxy = GetHostInstanceProxy();
            try
            {
                log.Warn("Restarting Control Instance");
                proxy.RestartControlInstance();
            }
            catch (Exception e)
            {
                log.Error(e, "error calling RestartControlInstance api on Host");
                // A bare rethrow keeps the original stack trace, and the finally block still
                // disposes the channel first.
                throw;
            }
            finally
            {
                // The cast holds because channels made by ChannelFactory.CreateChannel implement
                // ICommunicationObject.
                CloseProxy((ICommunicationObject)proxy);
            }
        }

        internal static void NotifyControlInstanceStarted()
        {
            var proxy = GetHostInstanceProxy();
            try
            {
                log.LogDebug(typeof(HostInstanceCommunicationProxy), "Notifying Host instance that the Control instance has been started successfully");
                proxy.NotifyControlInstanceStarted();
            }
            catch (Exception e)
            {
                log.Error(e, "error calling NotifyControlInstanceStarted api on Host");
                throw;
            }
            finally
            {
                CloseProxy((ICommunicationObject)proxy);
            }
        }

        internal static void NotifyToRestartControlInstance()
        {
            var proxy = GetHostInstanceProxy();
            try
            {
                log.LogDebug(typeof(HostInstanceCommunicationProxy), "Notifying Host instance that the Control instance should be restarted");
                proxy.NotifyToRestartControlInstance();
            }
            catch (Exception e)
            {
                log.Error(e, "error calling NotifyToRestartControlInstance api on Host");
                throw;
            }
            finally
            {
                CloseProxy((ICommunicationObject)proxy);
            }
        }

        private static void CloseProxy(ICommunicationObject proxy)
        {
            if (proxy == null)
                throw new ArgumentNullException("proxy");

            // A faulted channel cannot be closed gracefully, since Close would throw, so it is
            // aborted instead. Failures in either branch are only logged, so they never replace
            // the exception from the call itself.
            if (proxy.State == CommunicationState.Faulted)
            {
                try
                {
                    proxy.Abort();
                }
                catch (Exception e)
                {
                    log.Error(e, "error aborting faulted proxy");
                }
            }
            else
            {
                try
                {
                    proxy.Close();
                }
                catch (Exception e)
                {
                    log.Error(e, "error closing proxy");
                }
            }
        }

        private static IHostInstanceCommunicationService GetHostInstanceProxy()
        {
            // A new factory is built on every call and the URL is read from settings each time, so
            // a changed address takes effect on the next call.
            var factory = new ChannelFactory<IHostInstanceCommunicationService>(new NetTcpBinding(SecurityMode.None), Settings.GetSettings().GetHostInstanceCommunicationUrl());
            var proxy = factory.CreateChannel();

            return proxy;
        }

        private static Log log = new Log(typeof(HostInstanceCommunicationProxy));
    }

    public static class InstanceServiceUtil
    {
        public static InstanceWindowsServiceInfo InstallInfo { get; private set; }

        public static void Install(string instanceName, params string[] servicesDependedOn)
        {
            lock (lockInstall)
            {
                // InstallInfo must be set before InstallHelper runs, because
                // InstanceServiceInstaller reads it when it is constructed and throws if it is
                // null. The lock keeps concurrent Install calls from replacing it in between.
                InstallInfo = new InstanceWindowsServiceInfo(instanceName, servicesDependedOn);

                const string logFileParameter = "/LogFile=";
                // InstallHelper receives an empty /LogFile= value and the path of this assembly,
                // whose RunInstaller-marked installers it then runs.
                string[] param = {
                                logFileParameter,
                                _exePath
                            };
                try
                {
                    ManagedInstallerClass.InstallHelper(param);
                }
                catch (Exception e)
                {
                    log.LogError(typeof(InstanceServiceUtil), e, $"Error Installing windows service for instance '{instanceName}'");
                    throw;
                }
            }
        }

        public static void Uninstall(string instanceName)
        {
            lock (lockUnInstall)
            {
                // No dependencies are needed to remove a service, so null is passed; the "/u"
                // switch makes InstallHelper uninstall instead of install.
                InstallInfo = new InstanceWindowsServiceInfo(instanceName, null);

                string[] param = {
                                "/u",
                                "/LogFile=",
                                _exePath
                            };
                try
                {
                    ManagedInstallerClass.InstallHelper(param);
                }
                catch (Exception e)
                {
                    log.LogError(typeof(InstanceServiceUtil), e, $"Error Uninstalling windows service for instance '{instanceName}'");
                    throw;
                }
            }
        }

        public static void Start(string instanceName)
        {
            try
            {
                string serviceName = GetInstanceServiceName(instanceName);
                ServiceController sc = new ServiceController(serviceName);
                sc.Start();
            }
            catch (Exception ex)
            {
                log.LogError(typeof(InstanceServiceUtil), ex, "Error starting service for instance: " + instanceName);
                throw;
            }
        }

        public static void Stop(string instanceName, bool waitForStopped = false)
        {
            try
            {
                string serviceName = GetInstanceServiceName(instanceName);
                ServiceController sc = new ServiceController(serviceName);
                sc.Stop();
                // WaitForStatus has no timeout here, so it blocks until the service stops; without
                // waitForStopped the method returns as soon as the stop request is sent.
                if (waitForStopped)
                    sc.WaitForStatus(ServiceControllerStatus.Stopped);
            }
            catch (Exception ex)
            {
                log.LogError(typeof(InstanceServiceUtil), ex, "Error stopping service for instance: " + instanceName);
                throw;
            }
        }

        internal static bool IsInstalled(string instanceName)
        {
            // Names are matched exactly and case-sensitively, and the name is rebuilt for each
            // listed service; an empty instanceName throws instead of returning false.
            return ServiceController.GetServices().Any(s => s.ServiceName == GetInstanceServiceName(instanceName));
        }

        internal static ServiceControllerStatus GetStatus(string instanceName)
        {
            var name = GetInstanceServiceName(instanceName);
            var sc = new ServiceController(name);
            return sc.Status;
        }

        public static string GetInstanceServiceName(string instanceName)
        {
            if (string.IsNullOrEmpty(instanceName))
                throw new ArgumentNullException("instanceName");

            // Example: instance "Alpha" yields ServiceHostManager$Alpha, and Start, Stop,
            // IsInstalled and GetStatus all look the service up by this name.
            return $"ServiceHostManager${instanceName}";
        }

        internal static bool IsSystemAccount(string accountName)
        {
            // The match ignores case, and a null accountName returns false because string.Equals
            // accepts nulls.
            return SYSTEM_ACCOUNT_NAMES.Any(name => string.Equals(accountName, name, StringComparison.OrdinalIgnoreCase));
        }

        private static Log log = new Log(typeof(InstanceServiceUtil));
        private static readonly string _exePath = Assembly.GetExecutingAssembly().Location;
        private static readonly string[] SYSTEM_ACCOUNT_NAMES = new[] { "NT Authority\\System", "SYSTEM", "Local System" };
        private static object lockInstall = new object();
        private static object lockUnInstall = new object();
    }
}
