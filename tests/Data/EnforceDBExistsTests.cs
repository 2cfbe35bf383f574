using System;
using Npgsql;
using RenroNix;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Utilities;
using Xunit;

// Tests share Settings.InstanceSettings (process-wide), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests.Data
{
    /// <summary>Needs the local PostgreSQL of scripts/start-db.sh.</summary>
    public class EnforceDBExistsTests
    {
        [Fact]
        public void StartOnAnEmptyDatabaseCreatesIt()
        {
            string dbName = "renronix_test_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder(Settings.GetSettings().GetDatabaseConnectionString()) { Database = dbName };
            InstanceParameters before = Settings.InstanceSettings;
            Settings.InstanceSettings = new InstanceParameters("Tests.HOSTINSTANCE", ".", builder.ConnectionString, InstanceType.Host, null, null, null, -1);
            try
            {
                new EnforceDBExists().Initialize();
                Assert.Equal(0, new ORM<OrmTestNote>().GetCount(false));
            }
            finally
            {
                Settings.InstanceSettings = before;
                NpgsqlConnection.ClearAllPools();
                new DynamicORM().RunCommandWithoutTransaction(new SqlStatementQuery("DROP DATABASE IF EXISTS \"" + dbName + "\" WITH (FORCE)"));
            }
        }
    }
}
