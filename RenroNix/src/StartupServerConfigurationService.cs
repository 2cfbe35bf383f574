using System.Web;
using System.ServiceModel;
using ZenreLia;
using TorveNor.ServiceLayer;

namespace RenroNix
{
    /// <summary>
    /// Opens the server configuration service host at ordinal 400, after the password reset, on web (the control instance)
    /// and desktop hosts.
    /// </summary>
    public class StartupServerConfigurationService : IBootInitializable
    {
        #region IBootInitializable Members

        public void Initialize()
        {
            ServerConfigurationServiceHost.Open();
        }

        public int Ordinal
        {
            get { return 400; }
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
            get { return InitializablePhase.PostAdministratorPasswordReset; }
        }

        public string Name
        {
            get { return "Startup Server Configuration Service"; }
        }
    
        #endregion

    }
}
