/*
 * Boot step that loads the service libraries for the modules ImportModules selects for this step's
 * InstanceType. It is listed for the service host, instance and designer environments.
 */
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Utilities;
using System.Web.Hosting;

namespace RenroNix
{
    public class LoadServicesLibraries : IBootInitializable, IInstanceAware
    {
        /// <summary>
        /// Nothing in this class assigns it. The value read in Initialize decides which module list
        /// ImportModules returns.
        /// </summary>
        public InstanceType InstanceType
        {
            get;set;
        }

        public void Initialize()
        {
            ServicesHelper.LoadServicesLibraries(ImportModules.GetModulesToImport(this.InstanceType));
        }

        public int Ordinal
        {
            // Ordinal 1200 is above RegisterServiceLoader's 800 and below
            // RunInitializeSystemFolders' 1300.
            get { return 1200; }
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
            get { return "Load Services Libraries"; }
        }
    }
}
