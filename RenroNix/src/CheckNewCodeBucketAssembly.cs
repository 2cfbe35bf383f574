/*
 * Boot step for the Windows service host that reports whether a restart is needed. Initialize
 * builds the path of a pending "GeneratedCodeBuckets.dll.next" file in the code bucket assemblies
 * directory, and NeedsRestart is true while that file exists.
 */
using System.IO;
using TorveNor.ServiceLayer;

namespace RenroNix
{   
    public class CheckNewCodeBucketAssembly : IBootInitializable, IBootInitalizeRestartCheck
    {
        private string newAssemblyFile;

        public void Initialize()
        {
            newAssemblyFile = Path.Combine(Settings.InstanceSettings.CodeBucketsAssembliesDirectory, "GeneratedCodeBuckets.dll.next");
        }

        public int Ordinal
        {
            get { return 2300; }
        }

        public InitializableHost[] Environments
        {
            get { return new InitializableHost[] { InitializableHost.WindowsService }; }
        }

        public InitializablePhase Phase
        {
            get { return InitializablePhase.PreService; }
        }

        public string Name
        {
            get { return "Check New CodeBucket Assembly"; }
        }

        public bool NeedsRestart
        {
            // Depends on Initialize having set the path; before that the field is null and
            // File.Exists returns false, so no restart is reported.
            get
            {
                if (File.Exists(newAssemblyFile))
                {
                    return true;
                }
                return false;
            }
        }
    }
}
