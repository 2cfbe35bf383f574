/*
 * On MSSQL with a replication publication name set, checks that publication and the text
 * replication size against the configured database connection string at boot. With any other
 * database type, or a null or empty publication name, it returns before making any check. Ordinal
 * 205 is used for ordering.
 */
using TorveNor;
using TorveNor.ServiceLayer;
using TorveNor.Data.ORMapper.DatabaseDrivers;

namespace RenroNix.BootInitializers
{
    public class CheckMsSqlReplicationSettings : IBootInitializable, IInializableOrder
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
            get { return "Check Publication Name"; }
        }

        public InitializablePhase Phase
        {
            get { return InitializablePhase.Boot; }
        }

        public void Initialize()
        {
            if(Settings.GetSettings().DataBaseType != DatabaseType.MSSQL)
                return;

            string pub = Settings.GetSettings().MSSqlReplicationPublicationName;
            if (string.IsNullOrEmpty(pub))
                return;
            // The publication check runs first and CheckTextReplSize second. Both get the same
            // connection string, read again from settings for each call.
            MSSQLReplicationHelper.CheckPublication(Settings.GetSettings().GetDatabaseConnectionString(), pub);

            MSSQLReplicationHelper.CheckTextReplSize(Settings.GetSettings().GetDatabaseConnectionString());
        }

        public int Ordinal
        {
            get { return 205; }
        }
    }
}
