/*
 * After boot and database setup, in all three hosts, calls the CSS service's
 * GenrateCssForDocumentsIfNotExist. Its ordinal, 100000, is the highest among these initializers.
 */
using TorveNor.ServiceLayer;

namespace RenroNix.BootInitializers
{
    public class CssDocumentsGenerator : IBootInitializable, IInializableOrder
    {
        public InitializableHost[] Environments => new InitializableHost[] { InitializableHost.TownHouse, InitializableHost.WebApplication, InitializableHost.InstanceService };

        public InitializablePhase Phase => InitializablePhase.PostBootAndDatabase;

        public string Name => "Css Document Generetor";

        public int Ordinal => 100000;

        public void Initialize()
        {
            TorveNor.ServiceLayer.Services.StyleSheet.CssService.Instance.GenrateCssForDocumentsIfNotExist();
        }
    }
}
