/*
 * Deploys web host content as a boot step run after the administrator password reset on web,
 * multi-user and desktop hosts, with ordinal 100. InstanceType decides how much is deployed.
 */
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Utilities;
using RenroNix.Modules;

namespace RenroNix
{
    public class UpdateWebHost : IBootInitializable, IInstanceAware
    {

        #region IBootInitializable Members

        public void Initialize()
        {
            // Only WebUserMode and WebWorkerMode update the bin directory, deploy pages and module
            // views, and clean theme data, in that order; every instance type deploys instance
            // data.
            if (InstanceType == InstanceType.WebUserMode || InstanceType == InstanceType.WebWorkerMode)
            {
                WebHostHelper.UpdateBinDirectory();
                WebHostHelper.DeployWebPages();
                WebHostHelper.DeployModuleViews();
                WebHostHelper.CleanThemeDataFormMVCPortal();
            }
            WebHostHelper.DeployInstanceData();

        }

        public int Ordinal
        {
            get { return 100; }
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
            get { return "Update Web Host"; }
        }

        #endregion
        public InstanceType InstanceType
        {
            get;
            set;
        }

        
    }
}
