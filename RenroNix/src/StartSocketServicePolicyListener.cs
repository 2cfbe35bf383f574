/*
 * Starts the sockets service policy listener through SocketsService.Instance, as a boot step run
 * after the administrator password reset on web and desktop hosts, with ordinal 300. It keeps no
 * state and does nothing else.
 */
using System.Web;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services;

namespace RenroNix
{
    public class StartSocketServicePolicyListener: IBootInitializable
    {
        #region IBootInitializable Members

        public void Initialize()
        {
            SocketsService.Instance.StartPolicyListener();
        }

        public int Ordinal
        {
            get { return 300; }
        }

        public InitializableHost[] Environments
        {
            get
            {
                return new[] { InitializableHost.WebInstance, InitializableHost.DesktopInstance };
            }
        }

        public InitializablePhase Phase
        {
            get { return InitializablePhase.PostAdministratorPasswordReset; }
        }

        public string Name
        {
            get { return "Start Socket Service Policy Listener"; }
        }

        #endregion

    }
}
