/*
 * Declares a boot step at ordinal 1000 whose Initialize calls one static method, on the service,
 * server and application hosts, in the run-only phase and subject to an upgrade source version.
 */
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Services.ServiceCatalog;
using TorveNor.ServiceLayer.Utilities;
using System;

namespace RenroNix
{
    /// <summary>
    /// Only in the RunOnly phase, and limited by OnlyRunIfUpgradingFrom.
    /// RunDefaultServiceCatalogFlows has an empty body, so this step does nothing.
    /// </summary>
    public class ExecuteDefaultAssignmentFlows : IBootInitializable, IInitializeUpgrade
    {
        public static void RunDefaultServiceCatalogFlows()
        {
        }

        public void Initialize()
        {
            RunDefaultServiceCatalogFlows();
        }

        /// <summary>
        /// At 1000 this runs after the hosting folder step at 520 and the modules directory step at
        /// 800, and before module import at 1600.
        /// </summary>
        public int Ordinal => 1000;

        public InitializableHost[] Environments
        {
            get
            {
                return new InitializableHost[]
                {
                    InitializableHost.ServiceHost,
                    InitializableHost.ServerHost,
                    InitializableHost.ApplicationHost
                };
            }
        }

        public InitializablePhase Phase
        {
            get
            {
                return InitializablePhase.RunOnly;
            }
        }

        public string Name => "Execute Default Assignment Flows";

        /// <summary>
        /// A new Version is built on each read, parsed as major 2, minor 6, build 0, revision
        /// 12111.
        /// </summary>
        public Version OnlyRunIfUpgradingFrom => new Version("2.6.0.12111");
    }
}
