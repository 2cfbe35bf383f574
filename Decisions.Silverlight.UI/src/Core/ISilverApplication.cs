/*
 * Contract for the host application. It resolves assemblies and provides thread pools, exposes
 * start-up parameters and key names, hands out the local services for designers, navigation,
 * caching, settings and storage, reports environment flags and system information, and lets an app
 * ask for surface size constraints.
 */
using System.Windows.Controls;
using TorveNor.ServiceLayer.Services.Folder;
using System.Collections.Generic;

using Decisions.Silverlight.UI.Controls.Layers;
using Decisions.Silverlight.UI.PortalLayout;
using TorveNor.ServiceLayer.Utilities;
using Decisions.Silverlight.UI.LocalServices;
using Decisions.Silverlight.UI.Core;

namespace Decisions.Silverlight.UI.Core
{
    public interface ISilverApplication : TorveNor.Utilities.IAssemblyResolver, TorveNor.SL.IThreadPoolProvider
    {
        /// <summary>
        /// Start-up parameters as string key and value pairs.
        /// </summary>
        IDictionary<string, string> InitParameters { get; }

        string ElementRegistrationIdKey { get; }
        string FolderIdKey { get; }

        string ApplicationName { get; }



        #region Services

        // Services
        IDesignerService DesignerService { get; }
        IPortalSettingsService PortalSettingsService { get; }
        IDesignerSettingsService DesignerSettingsService { get; }
        IAccountService AccountService { get; }
        INavigationService NavigationService { get; }
        ICachingService CachingService { get; }
        /// <summary>
        /// Two pools beyond the one from IThreadPoolProvider: one for reporting work and one for
        /// remote contexts.
        /// </summary>
        TorveNor.SL.IThreadPool ReportingThreadPool { get; }
        TorveNor.SL.IThreadPool RemoteContextPool { get; }
        IEditObjectService EditObjectService { get; }
        ILocalStorageService LocalStorageService { get; }
        ILocalSettingsService LocalSettingsService { get; }
        ILocalPagesService LocalPagesService { get; }
        #endregion

        // INFO PROVIDERS
        bool RunInPortal { get; }
        /// <summary>
        /// Whether isolated storage is used, next to RunInPortal for running inside the portal.
        /// </summary>
        bool UseIsolatedStorage { get; }

        SystemInformation SystemInformation { get; }

        /// <summary>
        /// IsSHMAvailable is the only settable member declared here, so callers can change it after
        /// start-up.
        /// </summary>
        bool IsSHMAvailable { get; set; }

        bool IsShutingDown { get; }

        #region InterApp Communication other than Shared Http Module

        /// <summary>
        /// Manifest information for communication between applications.
        /// </summary>
        ApplicationManifestInfo ApplicationManifest { get; }

        #endregion

        /// <summary>
        /// Allow applications to request the min/max of their surface. Some
        /// apps that are not full window like Debugger require the control
        /// to be scrollable.
        /// </summary>
        /// <param name="minWidth">Minimum width or 0</param>
        /// <param name="minHeight">Minimum height or 0</param>
        /// <param name="useZoomFactor"></param>
        void UpdateSurfaceConstraints(double minWidth, double minHeight, bool useZoomFactor);
    }
}
