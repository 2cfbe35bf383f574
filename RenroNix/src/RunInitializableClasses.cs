/*
 * Runs the non-boot initializers. It finds every public IInitializable type and skips generic
 * definitions, types without a public parameterless constructor and IBootInitializable types. Each
 * remaining type gets a fresh instance whose Initialize runs inside its own profiler scope, in the
 * order FindAllPublicTypes returns them.
 */
using System;
using System.Linq;
using TorveNor;
using TorveNor.ServiceLayer;
using TorveNor.Utilities;
using TorveNor.Utilities.Profiler;

namespace RenroNix
{
    public class RunInitializableClasses : IBootInitializable
    {
        private Log log = new Log("BootInitialization");

        public void Initialize()
        {
            // Find all initialization classes that are not Boot

            var migrationVersion = DecisionsVersion.UPGRADE_FROM_VERSION;

            // A null or empty result ends the step with nothing run.
            Type[] allTypes = TypeUtilities.FindAllPublicTypes(typeof(IInitializable), true);
            if (allTypes == null || allTypes.Length == 0)
            {
                return;
            }
            foreach (Type eachType in allTypes)
            {
                if (eachType.IsGenericTypeDefinition)
                {
                    continue;
                }
                // Activator needs a public parameterless constructor, so other types are passed
                // over instead of failing.
                if (eachType.GetConstructor(new Type[] { }) == null)
                {
                    continue;
                }
                // Boot steps are left to the boot sequence. This class implements
                // IBootInitializable itself, so it never runs itself here.
                if (eachType.GetInterfaces().Contains(typeof(IBootInitializable)))
                {
                    continue;
                }
                IInitializable init = (IInitializable)Activator.CreateInstance(eachType);
                // The profile label is the fixed text followed by the short type name, for example
                // Initialize StepFoo.
                using (ProfilerService.StartProfile(ProfilerType.INITIALIZATION, "Initialize Step" + init.GetType().Name))
                {
                    log.LogDebug(this, "Running " + init.GetType().FullName);
                    // Exceptions are not caught, so one failing initializer stops the types after
                    // it and propagates out of this step.
                    init.Initialize();
                }
            }
        }

        public int Ordinal
        {
            // Ordinal 1700, after RunInitializeSystemFolders' 1300 and before
            // RegisterNativesTypes' 2000.
            get { return 1700; }
        }

        public InitializableHost[] Environments
        {
            get
            {
                return new InitializableHost[]
                {
                    InitializableHost.ServiceHost,
                    InitializableHost.Instance,
                    InitializableHost.Designer
                };
            }
        }

        public InitializablePhase Phase
        {
            get { return InitializablePhase.BOOT; }
        }

        public string Name
        {
            get { return "Initialize Non Services"; }
        }
    }
}
