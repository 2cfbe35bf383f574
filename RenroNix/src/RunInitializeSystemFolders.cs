/*
 * Boot step that creates an instance of each public IInitializeSystemFolders type that is not a
 * generic definition and has a public parameterless constructor, then calls CreateSystemFolders on
 * it. Unlike RunInitializableClasses, it does not exclude boot steps and adds no logging or
 * profiling.
 */
using System;
using System.Reflection;
using TorveNor.ServiceLayer;
using TorveNor.Utilities;

namespace RenroNix
{
    public class RunInitializeSystemFolders : IBootInitializable
    {
        public void Initialize()
        {
            // A null or empty result ends the step with no folders created.
            Type[] allTypes = TypeUtilities.FindAllPublicTypes(typeof(IInitializeSystemFolders), true);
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
                if (eachType.GetConstructor(new Type[] { }) == null)
                {
                    continue;
                }
                // A fresh instance per type. None is kept after its call.
                IInitializeSystemFolders initializable = (IInitializeSystemFolders)Activator.CreateInstance(eachType);

                // Exceptions are not caught, so one failing type stops every type after it.
                initializable.CreateSystemFolders();
            }
        }

        public int Ordinal
        {
            get { return 1300; }
        }

        public InitializableHost[] Environments
        {
            get
            {
                return new InitializableHost[]
                {
                    InitializableHost.ServiceHost,
                    InitializableHost.Designer,
                    InitializableHost.Instance
                };
            }   
        }

        public InitializablePhase Phase
        {
            get { return InitializablePhase.BOOT; }
        }

        public string Name
        {
            get { return "Run System Initialize Folders"; }
        }
    }
}
