/*
 * Registers a PreInit upgrade step with ordinal 1020, gated on upgrading from 3.0.1.20496 and
 * named for the designer group browser behavior. Its Initialize body is empty, so running it
 * changes no data.
 */
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services;
using TorveNor.ServiceLayer.Utilities;
using System;

namespace RenroNix.BootInitializers
{
    public class SetSLBehaviourForDesignerGroup : IBootInitializable, IInitializeUpgrade
    {
        public void Initialize()
        {
        }

        public int Ordinal => 1020;
        public InitializableHost[] Environments => new InitializableHost[] { InitializableHost.Server, InitializableHost.User, InitializableHost.BootInitializerInstanceHost };
        public InitializablePhase Phase => InitializablePhase.PreInit;
        public string Name => "Update Designer Group Browser Behavior";

        public Version OnlyRunIfUpgradingFrom => new Version("3.0.1.20496");
    }
}
