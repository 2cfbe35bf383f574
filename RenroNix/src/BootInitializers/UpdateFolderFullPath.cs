/*
 * Refreshes the stored full paths of system folders through SystemFolders.UpdateFoldersPath, as a
 * boot step run after the administrator password reset on web, multi-user and desktop hosts, with
 * ordinal 950.
 */
using System.IO;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Utilities;
using RenroNix.Modules;

namespace RenroNix.BootInitializers
{
    public class UpdateFolderFullPath : IBootInitializable, IInitializeUpgrade
    {
        #region IBootInitializable Members

        public void Initialize()
        {
            SystemFolders.UpdateFoldersPath();
        }

        public int Ordinal { get { return 950; } }

        public InitializableHost[] Environments
        {
            get { return new[] { InitializableHost.WebInstance, InitializableHost.MultiUserInstance, InitializableHost.DesktopInstance }; }
        }

        public InitializablePhase Phase
        {
            get { return InitializablePhase.PostAdministratorPasswordReset; }
        }

        public string Name { get { return "Update Folders Full Path"; } }

        #endregion

        /// <summary>
        /// Returned for IInitializeUpgrade; this class never compares it itself, so the upgrade
        /// check against 2.6.0.13309 happens wherever the property is read.
        /// </summary>
        public System.Version OnlyRunIfUpgradingFrom
        {
            get { return new System.Version("2.6.0.13309"); }
        }
    }
} 
