/*
 * Refreshes the dynamic known types files through ServiceLoader during boot initialization on web,
 * multi-user and desktop hosts, with ordinal 2500. Through NeedsRestart it reports whether
 * ServiceLoader says those files were updated.
 */
using System.Web;
using TorveNor.ServiceLayer;
using RenroNix.ServicesDomain;

namespace RenroNix
{
    public class UpdateDynamicallyKnownTypes : IBootInitializable, IBootInitalizeRestartCheck
    {
        #region IBootInitializable Members

        public void Initialize()
        {
            RenroNix.ServicesDomain.ServiceLoader.Instance.UpdateDynamicKnownTypesFiles();
        }

        public int Ordinal
        {
            get { return 2500; }
        }

        public InitializableHost[] Environments
        {
            get { return new[] { InitializableHost.WebInstance, InitializableHost.MultiUserInstance, InitializableHost.DesktopInstance }; }
        }

        public InitializablePhase Phase
        {
            get { return InitializablePhase.BootInitialization; }
        }

        public string Name
        {
            get { return "Update Dynamically Known Types"; }
        }

        #endregion

        public bool NeedsRestart
        {
            get
            {
                // The answer comes from ServiceLoader's static HasDynamicKnownTypesBeenUpdated,
                // not from any state in this class, so it reflects whatever that check returns
                // when read.
                if (ServiceLoader.HasDynamicKnownTypesBeenUpdated())
                    return true;
                return false;
            }
        }
    }
}
