/*
 * Forces the designer's studio technology setting to HTML and stores it, in the Pre phase on the
 * control, web and service hosts. Initialize reads the DesignerSettings module settings,
 * overwrites the value whatever it held, and calls Store to persist the change.
 */
using System;
using TorveNor.ServiceLayer;
using TorveNor.Design;
using TorveNor;

namespace RenroNix.BootInitializers
{
    /// <summary>
    /// Ensures Studio Technology is Set to HTML
    /// </summary>
    public class EnsureStudioTechnologyIsHTML : IBootInitializable, IInitializeUpgrade
    {
        public void Initialize()
        {
            DesignerSettings settings = ModuleSettingsAccessor<DesignerSettings>.GetSettings();
            settings.StudioTechnology = StudioTechnologyType.HTML;
            settings.Store();
        }

        public int Ordinal
        {
            get { return 1001; }
        }

        public InitializableHost[] Environments
        {
            get
            {
                return new InitializableHost[] {InitializableHost.ControlHost, InitializableHost.WebHost, InitializableHost.ServiceHost};
            }
        }

        public InitializablePhase Phase
        {
            get
            {
                return InitializablePhase.Pre;
            }
        }

        public string Name
        {
            get
            {
                return "Ensure Studio Technology Is HTML.";
            }
        }

        public Version OnlyRunIfUpgradingFrom
        {
            get
            {
                // The version is parsed from its dotted string each time the property is read.
                return new Version("4.0.0.31923");
            }
        }
    }
}
