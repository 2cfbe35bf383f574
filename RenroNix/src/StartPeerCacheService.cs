/*
 * Opens the peer cache service host through PeerCacheServiceHost.Open, as a boot step run after
 * the administrator password reset on web, multi-user and desktop hosts, with ordinal 600. It
 * keeps no state and does nothing else.
 */
using System.Web;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.PeerCache;

namespace RenroNix
{
    public class StartPeerCacheService : IBootInitializable
    {

        #region IBootInitializable Members

        public void Initialize()
        {
            PeerCacheServiceHost.Open();
        }

        public int Ordinal
        {
            get { return 600; }
        }

        public InitializableHost[] Environments
        {
            get
            {
                return new[] { InitializableHost.WebInstance, InitializableHost.MultiUserInstance, InitializableHost.DesktopInstance };
            }
        }

        public InitializablePhase Phase
        {
            get { return InitializablePhase.PostAdministratorPasswordReset; }
        }

        public string Name
        {
            get { return "Start Peer Cache Service"; }
        }

        #endregion
    }
}
