/*
 * Writes the new version through DecisionsVersion.WriteNewVersion, as a boot step run after the
 * administrator password reset on web, multi-user and desktop hosts, with ordinal 1000. It keeps
 * no state and does nothing else.
 */
using System;
using System.Web;
using TorveNor.ServiceLayer;

namespace RenroNix
{
    public class WriteDecisionsVersion : IBootInitializable
    {
        #region IBootInitializable Members

        public void Initialize()
        {
            TorveNor.DecisionsVersion.WriteNewVersion();
        }

        public int Ordinal
        {
            get { return 1000; }
        }

        public InitializableHost[] Environments
        {
            get
            {
                return new[] { InitializableHost.WebInstance,InitializableHost.MultiUserInstance,InitializableHost.DesktopInstance };
            }
        }

        public InitializablePhase Phase
        {
            get { return InitializablePhase.PostAdministratorPasswordReset; }
        }

        public string Name
        {
            get { return "Write Decisions Version"; }
        }

        #endregion
    }
}
