/*
 * At initial start, hands all of its work to SetArchiveDate.SetArchiveDates. Unlike the upgrade
 * steps in this folder, it declares no OnlyRunIfUpgradingFrom version.
 */
using TorveNor.Data.Utilities;
using TorveNor.ServiceLayer;

namespace RenroNix.BootInitializers
{
    internal class UpdateArchiveDate : IBootInitializable
    {       
        public InitializableHost[] Environments => new [] { InitializableHost.Server, InitializableHost.User, InitializableHost.BootInitializerInstanceHost };
        public string Name => "Update an Archive Date for Logically Deleted Entities";
        public InitializablePhase Phase => InitializablePhase.InitialStart;

        public void Initialize()
        {
            SetArchiveDate.SetArchiveDates();
        }

        public int Ordinal => 700;
    }
}
