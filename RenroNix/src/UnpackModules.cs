using TorveNor.ServiceLayer;
using RenroNix.Modules;

namespace RenroNix
{
    /// <summary>
    /// Unpacks pending module packages at ordinal 1100, before the structure import at 1400, in the
    /// control instance (before its LoadServicesLibraries, 1200, and the host's ImportModules) and
    /// desktop hosts.
    /// </summary>
    public class UnpackModules:IBootInitializable
    {

        #region IBootInitializable Members

        public void Initialize()
        {
            //Unpack module packages if any needed
            ModuleImporter.UnpackModules();
        }

        public int Ordinal
        {
            get { return 1100; }
        }

        public InitializableHost[] Environments
        {
            get
            {
                return new[] { InitializableHost.ControlInstance, InitializableHost.DesktopInstance };
            }
        }

        public InitializablePhase Phase
        {
            get { return InitializablePhase.BootInitialization; }
        }

        public string Name
        {
            get { return "Unpack Modules"; }
        }

        #endregion
    }
}
