/*
 * Windows service that hosts one user instance, named at construction. OnStart sets the working
 * directory, hooks the assembly resolver and points logging at Logs/<instance>.log. It then
 * fetches the instance parameters from the control instance, replaces their endpoints with those
 * from settings, and sets up and starts the instance in an InstanceAppDomainSetup. OnStop shuts
 * down sockets, activation, WCF registrations and the peer cache host, logs any error, and always
 * reports the instance as NotStarted.
 */
using TorveNor;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.PeerCache;
using TorveNor.ServiceLayer.Services.ServerManagement;
using TorveNor.Utilities;
using RenroNix.Instances.Implementations;
using ZenreLia.Utilities;
using System;
using System.IO;
using System.ServiceProcess;


namespace RenroNix.Instances
{
    public class UserInstanceServiceHost : ServiceBase
    {
        private static Log log = new Log("UserInstanceServiceHost");
        private string instanceName = null;
        
        public UserInstanceServiceHost(string instanceName)
        {
            this.instanceName = instanceName;
            // Uses the same InstanceServiceUtil name mapping as
            // InstanceWindowsServiceInfo.ServiceName, so the service built from an instance name
            // carries the name the installer gave it.
            this.ServiceName = InstanceServiceUtil.GetInstanceServiceName(instanceName);
        }
        
        protected override void OnStart(string[] args)
        {
            // This is more of a sanity check for windows services that don't inherit the app directory as their current directory
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);

            // hooking up assembly resolver 
            try
            {
                // The resolver is attached before settings and instance setup run, so their
                // assembly loads can go through it. A failure is logged and rethrown wrapped,
                // which fails the service start.
                AppDomain.CurrentDomain.AssemblyResolve += AssemblyHandling.AssembyResolve;
            }
            catch (Exception ex)
            {
                if (log.IsErrorEnabled)
                    log.Error(ex, "Error initializing assembly resolver");
                throw new Exception("Error initializing assembly resolver", ex);
            }

            // Use a Logs directory under the Exe directory
            string logFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
            if (!Directory.Exists(logFolder))
            {
                Directory.CreateDirectory(logFolder);
            }
             
            // The path is set before any further instance work, so this instance writes to its own
            // file. For example, instance "Sales" logs to Logs/Sales.log under the base directory.
            TorveNor.Log.LogFilePath = Path.Combine(logFolder, instanceName+".log");


            if (Settings.GetSettings().WaitForDebugger)
            {
                // With WaitForDebugger set, the start prompts for a debugger to attach before the
                // parameters are fetched.
                System.Diagnostics.Debugger.Launch();
            }

            InstanceParameters param = ControlInstanceCommunicationProxy.GetInstanceParameters(instanceName);

            // Without parameters the instance cannot be set up, so the start fails with an
            // exception.
            if (param == null)
                throw new Exception("Instance parameters are not fetched from Control");

            // overriding with the values in the settings.config
            param.DefinedEndPoints = Settings.GetSettings().ControlInstanceEndpoints;

            // Setup with the parameters must come before Start, which is given the UserInstance
            // type name.
            var appSetup = new InstanceAppDomainSetup();
            appSetup.Setup(param);
            appSetup.Start(typeof(UserInstance).FullName);
        }

        protected override void OnStop()
        {
            base.OnStop();
            
            // An exception from any shutdown step skips the steps after it, so services further
            // down the list are not closed.
            try
            {
                SocketsService.Instance.Stop();
                ActivationService.Close();
                
                // Unregister any WCF services which were opened in the bootstrappers
                WCFServiceManager.GetInstance().UnRegisterAll(false, true);

                PeerCacheServiceHost.Close();
            }
            catch (Exception ex)
            {
                log.LogError(typeof(UserInstanceServiceHost), ex, "Error stoping hosted services");
            }
            finally
            {
                // Sits in finally, so NotStarted with an empty message is sent even when shutdown
                // fails. The id comes from settings, not from instanceName.
                ControlInstanceCommunicationProxy.SetUserInstanceStatus(Settings.InstanceSettings.InstanceId, InstanceStatus.NotStarted, string.Empty);
            }
        }
    }
}
