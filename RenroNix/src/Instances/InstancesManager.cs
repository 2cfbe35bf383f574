/*
 * Creates, tracks and unloads one AppDomain per server instance, keyed by AppDomainName in a
 * static dictionary. Start validates through BeforeStart, creates the domain with the current
 * domain's setup information, builds an InstanceAppDomainSetup inside it and calls Setup then
 * Start across the boundary. Stop unloads the domain and removes its entry through AfterStopped.
 * Starts and user-instance stops take the same static lock, so they never overlap.
 */
using System;
using System.Collections.Generic;
using TorveNor;
using System.Reflection;
using System.Security.Principal;
using TorveNor.ServiceLayer;
using RenroNix.Instances.Interfaces;
using RenroNix.Instances.Implementations;
namespace RenroNix.Instances
{
    class InstancesManager : IInstancesManager
    {
        readonly Log log = new Log("Server");
        /// <summary>
        /// Static, so every manager object in this AppDomain shares one registry; keys use the
        /// default case-sensitive comparison.
        /// </summary>
        static Dictionary<string, AppDomain> appDomains = new Dictionary<string, AppDomain>();
        static object lockObject = new object();

        int freePort;
        public int FreePort
        {
            get { return freePort; }
            set { freePort = value; }
        }

        /// <summary>
        /// Registers a new manager with the holder on first use and afterwards returns whatever the
        /// holder holds, cast to InstancesManager.
        /// </summary>
        public static InstancesManager Instance
        {
            get
            {
                if (InstancesManagerHolder.GetManager() == null)
                    InstancesManagerHolder.RegisterManager(new InstancesManager());

                return InstancesManagerHolder.GetManager() as InstancesManager;
            }
        }

        public static void Initialize()
        {
            // Registers a new manager unconditionally, replacing any earlier one held by the
            // holder.
            InstancesManagerHolder.RegisterManager(new InstancesManager());
        }

        public void Start<T>(InstanceParameters parameters) where T : IServerInstance, new()
        {
            // Only the type's full name is passed on; the object is created inside the new
            // AppDomain, not here.
            Start(typeof(T).FullName, parameters);
        }

        public virtual void StartUserInstance(InstanceParameters parameters)
        {
            Start(typeof(UserInstance).FullName, parameters);
        }

        public virtual void StopUserInstance(InstanceParameters parameters)
        {

            // Taken before validation, so a stop waits for any start in progress to finish its
            // whole boot sequence.
            lock (lockObject)
            {
                if (parameters == null)
                    throw new ArgumentNullException("parameters");

                if (string.IsNullOrEmpty(parameters.AppDomainName))
                    throw new Exception("AppDomainName cannot be null nor empty");

                log.LogDebug(null, "stopping instance '{0}'", parameters.AppDomainName);

                Stop(parameters.AppDomainName);
            }
        }

        public virtual bool IsInstanceRunning(string appDomainName)
        {
            // Reports only names still in the registry; a domain is listed from after Setup
            // succeeds until Stop unloads it.
            return appDomains.ContainsKey(appDomainName);
        }

        public void Start(string instanceTypeName, InstanceParameters parameters)
        {
            lock (lockObject)
            {
                BeforeStart(instanceTypeName, parameters);

                log.LogDebug(null, "creating new appdomain '{0}'", parameters.AppDomainName);

                // Reuses the current domain's setup information so the new domain shares its base
                // directory and configuration.
                AppDomain appDomain = AppDomain.CreateDomain(parameters.AppDomainName, null, AppDomain.CurrentDomain.SetupInformation);

                log.LogDebug(null, "setting up appdomain '{0}'", parameters.AppDomainName);

                // InstanceSettings derives from MarshalByRefObject, so this returns a proxy and
                // the calls below run inside the new domain.
                InstanceAppDomainSetup setup = (InstanceAppDomainSetup)appDomain.CreateInstanceAndUnwrap(typeof(InstanceAppDomainSetup).Assembly.FullName, typeof(InstanceAppDomainSetup).FullName);

                setup.Setup(parameters);

                // Added only after Setup succeeds; a failing Setup leaves the domain untracked,
                // while a failing Start leaves it registered.
                appDomains.Add(parameters.AppDomainName, appDomain);

                log.LogDebug(null, "starting instance '{0}' on appdomain '{1}'", instanceTypeName, parameters.AppDomainName);

                // Runs the entire boot sequence synchronously while the lock is held.
                setup.Start(instanceTypeName);

            }
        }

        protected void BeforeStart(string instanceTypeName, InstanceParameters parameters)
        {
                if (parameters == null)
                    throw new ArgumentNullException("parameters");

                if (string.IsNullOrEmpty(parameters.AppDomainName))
                    throw new Exception("AppDomainName cannot be null nor empty");

                if (IsInstanceRunning(parameters.AppDomainName))
                    throw new Exception(string.Format("instance '{0}' is running already", parameters.AppDomainName));


                // Both directories are created up front if they do not yet exist.
                FileUtilities.CheckExistsAndCreateDir(parameters.BaseDirectory);

                FileUtilities.CheckExistsAndCreateDir(parameters.LogToDirectory);
        }

        protected void AfterStopped(string appDomainName)
        {
            appDomains.Remove(appDomainName);
        }

        public void StopAll()
        {
            // Iterates over a copy of the keys because Stop removes entries from the dictionary
            // during the loop.
            foreach (string appDomainName in new List<string>(appDomains.Keys))
            {
                log.LogDebug(null, "stopping appdomain '{0}'", appDomainName);
                try
                {

                    Stop(appDomainName);
                }
                catch (Exception e)
                {
                    // The first failure is wrapped with the domain name and stops the loop,
                    // leaving later domains loaded.
                    throw new Exception(string.Format("error stopping appdomain '{0}'", appDomainName), e);
                }
            }
        }

        /// <summary>
        /// Takes no lock itself; StopUserInstance calls it under lockObject, while StopAll does
        /// not.
        /// </summary>
        public void Stop(string appDomainName)
        {
            if (!IsInstanceRunning(appDomainName))
                throw new Exception(string.Format("appDomain '{0}' is not running", appDomainName));


            log.LogDebug(null, "unloading appdomain '{0}'", appDomainName);
            // The entry is removed only after Unload returns, so a failed unload keeps the name
            // registered.
            AppDomain.Unload(appDomains[appDomainName]);

            AfterStopped(appDomainName);
        }

    }
}
