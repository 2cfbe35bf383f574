/*
 * Each property reads Application.Current afresh and returns the matching service when the
 * application is an ISilverApplication, and null otherwise.
 */
using System.Windows;
using Decisions.Silverlight.UI.Core;
using TorveNor.SL;

namespace Decisions.Silverlight.UI.LocalServices
{
    /// <summary>The local services of the running application (the ISilverApplication), or null outside one.</summary>
    public static class LocalServicesHelper
    {
        /// <summary>
        /// The as cast gives null for any other application type, and ?. then makes every property
        /// null instead of throwing.
        /// </summary>
        static ISilverApplication App => Application.Current as ISilverApplication;

        public static ICachingService CachingService => App?.CachingService;
        public static IDesignerService DesignerService => App?.DesignerService;
        public static IEditObjectService EditObjectService => App?.EditObjectService;
        public static IPortalSettingsService PortalSettingsService => App?.PortalSettingsService;
        public static IThreadPool ThreadPool => App?.ThreadPool;
        public static IThreadPool RemoteContextPool => App?.RemoteContextPool;
    }
}
