/*
 * Boot step that, in the town house, instance service and web application hosts, either checks the
 * table structure or only builds the table-type mapping. The choice depends on whether an
 * upgrade-from code version is set and differs from the running code version. Ordinal 350 is used
 * for ordering.
 */
using TorveNor;
using TorveNor.ServiceLayer;
using TorveNor.Data.ORMapper;
using TorveNor.Data.Utilities;

namespace RenroNix.BootInitializers
{
    public class CheckAllORMTypes : IBootInitializable, IInializableOrder
    {
        public InitializableHost[] Environments
        {
            get
            {
                return new InitializableHost[]
                {
                    InitializableHost.TownHouse,
                    InitializableHost.InstanceService,
                    InitializableHost.WebApplication,
                };
            }
        }


        public string Name
        {
            get { return "Check all ORM Types"; }
        }

        public InitializablePhase Phase
        {
            get { return InitializablePhase.Boot; }
        }

        public void Initialize()
        {
            // The structure check runs only when UPGRADE_FROM_CODE_VERSION is nonzero and differs
            // from CODE_VERSION. When it is 0, or equals CODE_VERSION, the else branch only builds
            // the mapping.
            if (DecisionsVersion.UPGRADE_FROM_CODE_VERSION != 0 &&
                DecisionsVersion.CODE_VERSION != DecisionsVersion.UPGRADE_FROM_CODE_VERSION)
            {
                CheckAllORMTypesUtilities.CheckTablesStucture();
            }
            else
            {
                CheckAllORMTypesUtilities.BuildTableTypeMapping();
            }
        }

        public int Ordinal
        {
            get { return 350; }
        }
    }
}
