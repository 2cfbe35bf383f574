/*
 * Bootstraps a freshly created AppDomain and is called from the parent domain through a
 * MarshalByRefObject proxy. Setup has to come first: it validates the parameters, stores them as
 * the domain's InstanceSettings, points logging at a file named after the AppDomain and hooks
 * assembly resolution and unhandled-exception logging. Start then resolves the instance class by
 * full name, checks that it implements IServerInstance, creates it, marks the status Starting and
 * runs its Start under a static lock.
 */
using System;
using TorveNor.ServiceLayer;
using System.IO;
using RenroNix.Instances.Interfaces;
using ZenreLia.Utilities;
using System.Security.Principal;
using TorveNor.Utilities;
using TorveNor;
using System.Reflection;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.ServiceLayer.Services.BuildVersion;
using TorveNor.ServiceLayer.Services.ServerManagement;
using TorveNor.ServiceLayer.Services.CodeBucket;
using TorveNor.Data.ORMapper;
using System.ServiceModel;

namespace RenroNix.Instances
{
    [Serializable]
    class InstanceAppDomainSetup : MarshalByRefObject
    {

        public void Setup(InstanceParameters parameters)
        {
            if (parameters == null)
                throw new ArgumentNullException("parameters");

            if (parameters.AppDomainName == null)
                throw new Exception("AppDomainName must be specified");

            if (parameters.BaseDirectory == null)
                throw new Exception("BaseDirectory must be specified");

            //Create a dir for all logs, default to root folder if no other option is available
            var logDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
            // Creates the default Logs folder under the domain's base directory even when
            // LogToDirectory overrides it.
            if (!Directory.Exists(logDir)) Directory.CreateDirectory(logDir);

            // Must run before the Settings reads below, since log size and backup limits come from
            // the settings now in force.
            Settings.InstanceSettings = parameters;

            // LogToDirectory wins when set; when it is null the default Logs folder is used.
            if (!String.IsNullOrEmpty(Settings.InstanceSettings.LogToDirectory ?? logDir) && !Directory.Exists(Settings.InstanceSettings.LogToDirectory ?? logDir))
                Directory.CreateDirectory(Settings.InstanceSettings.LogToDirectory ?? logDir);

            // For example, with no LogToDirectory and AppDomainName "User1", logging goes to
            // Logs/User1.log under the base directory.
            Log.LogFilePath = Path.Combine(Settings.InstanceSettings.LogToDirectory ?? logDir, parameters.AppDomainName + ".log");
            Log.LogFileMaxSize = Settings.GetSettings().LogFileMaxSize;
            Log.LogMaxBackups = Settings.GetSettings().LogMaxBackups;

            var log = new Log("Server");

            if(log.IsDebugEnabled)
            {
                log.LogDebug(null, "Setting up Assembly Resolve for AppDomain " + AppDomain.CurrentDomain.FriendlyName);
            }

            // Handlers attach only to this AppDomain, so each instance domain resolves assemblies
            // and logs crashes on its own.
            AppDomain.CurrentDomain.AssemblyResolve += AssemblyHandling.AssembyResolve;
            // DEC-33592 - Subscribe to unhandled exceptions so any unhandled crashes are at least logged!!
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var log = new Log("Server");
            // Non-Exception throw objects are logged through ToString, and a missing payload still
            // leaves a log entry.
            if (e != null && e.ExceptionObject != null)
            {
                if (e.ExceptionObject is Exception)
                    log.LogError(null, e.ExceptionObject as Exception, "Unhandled Error");
                else
                    log.LogError(null, "Unhandled Error. Details: " + e.ExceptionObject.ToString());
            }
            else
            {
                log.LogError(null, "Unhandled Error. No error details where passed in.");
            }
        }

        /// <summary>
        /// Static, so it is shared by every setup object in this AppDomain and serializes instance
        /// starts within it.
        /// </summary>
        static object lockObject = new object();

        public void Start(string instanceTypeName)
        {
            var log = new Log("Server");
            if (instanceTypeName == null)
                throw new ArgumentNullException("instanceTypeName");

            log.LogDebug(null, "looking for instance type '{0}'", instanceTypeName);

            Type instanceType = TypeUtilities.FindTypeByFullName(instanceTypeName, true);
            if (instanceType == null)
                throw new Exception(string.Format("instance type '{0}' was not found", instanceTypeName));

            // Rejects types that cannot be cast to IServerInstance before any object is created.
            if (!typeof(IServerInstance).IsAssignableFrom(instanceType))
                throw new Exception("type does not implement IServerInstance");

            log.LogDebug(null, "creating instance. Type : {0}", instanceTypeName);

            // Needs a public parameterless constructor; the BaseInstance subclasses rely on their
            // defaults.
            IServerInstance instance = (IServerInstance)Activator.CreateInstance(instanceType);

            log.LogDebug(null, "starting instance '{0}'", instance);

            // BaseInstance.Start moves the status to Up only after every boot step succeeds.
            Settings.InstanceSettings.Status = InstanceStatus.Starting;

            lock (lockObject)
            {
                instance.Start();
            }
        }

    }
}
