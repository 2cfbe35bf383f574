/*
 * Runs the boot sequence for one server instance kind; subclasses only choose the host environment
 * and instance type. Start logs the build version, discovers and instantiates every public
 * IBootInitializable type once per AppDomain, then walks each InitializablePhase in enum order,
 * running the steps that target this environment sorted by Ordinal. Each step passes through
 * ExecuteBootInitializableStepAndCheckRestart, which runs it inline, on a background thread or
 * only during an upgrade. A step that asks for a restart stops the sequence before the status is
 * set to Up. The static HostInstance.RestartTriggered flag is shared by every step run in the
 * domain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TorveNor.ServiceLayer;
using TorveNor;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities;
using ZenreLia.Utilities;
using TorveNor.Utilities.Profiler;
using System.Security.Cryptography.X509Certificates;
using System.Data.SqlClient;
using RenroNix.Instances.Interfaces;
using System.ServiceModel.Channels;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Description;

namespace RenroNix.Instances.Implementations
{
    abstract class BaseInstance : IServerInstance
    {
        readonly Log log = new Log("Server");
        public abstract InitializableHost Environment { get; }
        public abstract InstanceType InstanceType { get; }

        /// <summary>
        /// Static, so each AppDomain keeps one cache filled on the first Start; every later Start
        /// in that domain reuses the same step objects and any state they hold.
        /// </summary>
        static IBootInitializable[] startupSteps = null;

        protected BaseInstance()
        {
        }

        public void Start()
        {
            TorveNor.ServiceLayer.Services.BuildVersion.BuildVersion version = TorveNor.ServiceLayer.Services.BuildVersion.BuildVersionService.Instance.GetBuildVersion(new SystemUserContext());
            log.LogInitialize(version.ToString());

            if (startupSteps == null)
            {
                List<IBootInitializable> startupStepsList = new List<IBootInitializable>();
                // Every public type implementing IBootInitializable is created through its public
                // parameterless constructor, whatever environment it targets; filtering happens
                // per phase below.
                Type[] startupStepTypes = TypeUtilities.FindAllPublicTypes(typeof(IBootInitializable));
                foreach (Type startupStepType in startupStepTypes)
                {
                    startupStepsList.Add(Activator.CreateInstance(startupStepType) as IBootInitializable);
                }
                startupSteps = startupStepsList.ToArray();
            }
            if (startupSteps != null)
            {
                // Phases run in the order InitializablePhase declares them.
                foreach (InitializablePhase phase in Enum.GetValues(typeof(InitializablePhase)).Cast<InitializablePhase>().Distinct())
                {
                    // Keeps only steps whose Environments include this instance's environment and
                    // whose phase matches, then sorts by Ordinal; for example, ordinals 5 and 2 in
                    // the same phase run as 2 then 5, and equal ordinals keep discovery order
                    // because OrderBy is stable.
                    IBootInitializable[] startupStepsOfPhase = startupSteps.Where(bs => bs.Environments.Contains(this.Environment) && bs.Phase == phase).OrderBy(bs => bs.Ordinal).ToArray();
                    foreach (IBootInitializable bootInitializableStep in startupStepsOfPhase)
                    {
                        // Returning here skips all remaining steps and phases, so Status is never
                        // set to Up and no started notification is sent.
                        if (ExecuteBootInitializableStepAndCheckRestart(bootInitializableStep)) return;
                    }
                }
            }
           

            // Reached only when every phase finished without a restart request; an exception from
            // a step propagates out of Start before this line.
            Settings.InstanceSettings.Status = InstanceStatus.Up;

            // Only user instances report their InstanceId to the control instance once they are
            // up.
            if (Settings.InstanceSettings.TypeOfInstance == InstanceType.User)
            {
                TorveNor.ServiceLayer.Services.ServerManagement.ControlInstanceCommunicationProxy.NotifyUserInstanceStarted(Settings.InstanceSettings.InstanceId);
            }
        }

        /// <summary>
        /// Returns true only when the step reported NeedsRestart and a restart was requested;
        /// exceptions are logged and rethrown to the caller.
        /// </summary>
        private bool ExecuteBootInitializableStepAndCheckRestart(IBootInitializable bootInitializableStep)
        {
            using (ProfilerService.StartProfile(ProfilerType.Server, "Initialize Step" + bootInitializableStep.Name))
            {
                try
                {
                    //As this is a static property it might/will not get updated where this step is instantiated. This check is also performed on the code-side, but this is a deeper check to prevent unexpected behavor
                    if(HostInstance.RestartTriggered) return false;
                    // Instance-aware steps receive the instance type before Initialize so they can
                    // act on it.
                    if (bootInitializableStep is IInstanceAware)
                    {
                        ((IInstanceAware)bootInitializableStep).InstanceType = this.InstanceType;
                    }

                    if (bootInitializableStep is IInitializeUpgrade)
                    {
                        Version requiredVersion = ((IInitializeUpgrade)bootInitializableStep).OnlyRunIfUpgradingFrom;
                        log.LogDebug(this, "Evaluating " + bootInitializableStep.Ordinal + " " + bootInitializableStep.Name + " Upgrade Full Version: " + DecisionsVersion.UPGRADE_FULL_VERSION + " Required Version: " + requiredVersion);
                        // Version comparison; for example, with an upgrade-from version of 5.0 and
                        // a required version of 6.0 the step runs, while 6.0 against 6.0 does not,
                        // because equal versions are not less.
                        if (DecisionsVersion.UPGRADE_FULL_VERSION < requiredVersion) //We are upgrading from before that upgrade so we need to call
                        {
                            log.LogDebug(this, bootInitializableStep.Ordinal + " " + bootInitializableStep.Name);
                            bootInitializableStep.Initialize();
                        }
                    }
                    else if (bootInitializableStep is IInitilizeInThread)
                    {
                        log.LogDebug(this, bootInitializableStep.Ordinal + " " + bootInitializableStep.Name);
                        // Background thread, so it won't keep the process alive; this method does
                        // not wait for it, and an exception thrown inside it is not caught by the
                        // handler below.
                        Thread initThread = new Thread(bootInitializableStep.Initialize) { IsBackground = true };
                        initThread.Start();
                    }
                    else
                    {
                        log.LogDebug(this, bootInitializableStep.Ordinal + " " + bootInitializableStep.Name);
                        bootInitializableStep.Initialize();
                    }
                    // Checked right after Initialize returns; for threaded steps this runs without
                    // waiting for the thread.
                    if (bootInitializableStep is IBootInitalizeRestartCheck)
                    {
                        if (((IBootInitalizeRestartCheck)bootInitializableStep).NeedsRestart)
                        {
                            RestartAppDomain();
                            return true;//Return True so we short circuit the loop and don't execute further initalization steps
                        }
                    }
                    return false;
                }
                catch (Exception e)
                {
                    // Logs and rethrows the same exception, so Start aborts and the caller sees
                    // the original stack.
                    log.LogError(null, e, "Error executing boot step " + bootInitializableStep);
                    throw;
                }
            }
        }

        private void RestartAppDomain()
        {
            // Only control and unmanaged instances set the shared flag that makes later steps in
            // this domain skip their work.
            if (this.InstanceType == InstanceType.ControlInstance || this.InstanceType == InstanceType.Unmanaged) HostInstance.RestartTriggered = true;
            // Restart is requested by the instance type and id stored in the domain's settings,
            // not by this object's InstanceType.
            TorveNor.ServiceLayer.Services.CodeBucket.RestartInstanceJob.RestartInstanceOnCurrentServer(Settings.InstanceSettings.TypeOfInstance, Settings.InstanceSettings.InstanceId);
        }
    }

    /// <summary>
    /// Runs the boot steps registered for the ControlInstance environment.
    /// </summary>
    class ControlInstance : BaseInstance
    {
        public override InitializableHost Environment => InitializableHost.ControlInstance;
        public override InstanceType InstanceType => InstanceType.ControlInstance;
    }

    /// <summary>
    /// Runs the ServerHost environment's steps and holds the static restart flags for the whole
    /// AppDomain.
    /// </summary>
    class HostInstance : BaseInstance
    {
        public static bool IsRestartingControlInstance = false;
        /// <summary>
        /// Set by RestartAppDomain and read before every boot step; a plain static field, so it
        /// resets only when the AppDomain is recreated.
        /// </summary>
        public static bool RestartTriggered = false;
        public override InitializableHost Environment => InitializableHost.ServerHost;
        public override InstanceType InstanceType => InstanceType.Host;
    }

    /// <summary>
    /// Runs the boot steps registered for the ServerUnmanaged environment.
    /// </summary>
    class UnmanagedInstance : BaseInstance
    {
        public override InitializableHost Environment => InitializableHost.ServerUnmanaged;
        public override InstanceType InstanceType => InstanceType.Unmanaged;
    }

    /// <summary>
    /// Runs the User environment's steps; BaseInstance.Start notifies the control instance when one
    /// comes up.
    /// </summary>
    class UserInstance : BaseInstance
    {
        readonly Log log = new Log("Server");

        public override InitializableHost Environment => InitializableHost.User;
        public override InstanceType InstanceType => InstanceType.User;
    }
}
