/*
 * Runs instance startup steps against a new PostgreSQL database in each test. OnNewDatabase
 * switches the process-wide instance settings to a new database name and data folder, runs the
 * test, then restores the settings and drops the database and folder. The tests check that
 * EnforceDBExists creates the database with empty tables. They also check that
 * CheckDatabaseIdentity writes one identity to both a file and the version record, and records a
 * later mismatch in that same record.
 */
using System;
using System.IO;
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
    /// <summary>Each test starts an instance on a new, empty database. Needs the local PostgreSQL of scripts/start-db.sh.</summary>
    [Collection("Server")]
    public class EnforceDBExistsTests
    {
        [Fact]
        public void StartOnAnEmptyDatabaseCreatesIt()
        {
            OnNewDatabase(dir =>
            {
                new EnforceDBExists().Initialize();
                Assert.Equal(0, new ORM<OrmTestNote>().GetCount(false));
            });
        }

        [Fact]
        public void DatabaseIdentityIsGivenOnceAndAMovedDatabaseIsFlagged()
        {
            OnNewDatabase(dir =>
            {
                new EnforceDBExists().Initialize();
                new CheckDatabaseIdentity().Initialize();
                string id = File.ReadAllText(Path.Combine(dir, "databaseid.txt"));
                Assert.Equal(id, new ORM<DecisionsVersionStorage>().Fetch()[0].DBSettingsId);

                // Overwriting the file makes the two identities disagree. The check must keep the
                // single record and write the old id into its upgrade issue.
                File.WriteAllText(Path.Combine(dir, "databaseid.txt"), "another system");
                new CheckDatabaseIdentity().Initialize();
                DecisionsVersionStorage[] records = new ORM<DecisionsVersionStorage>().Fetch();
                Assert.Single(records);
                Assert.Contains(id, records[0].UpgradeIssue);
            });
        }

        internal static void OnNewDatabase(Action<string> test)
        {
            // Eight hex characters of a GUID keep the name unique and short.
            string dbName = "renronix_test_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string dir = Path.Combine(Path.GetTempPath(), dbName);
            Directory.CreateDirectory(dir);
            NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder(Settings.GetSettings().GetDatabaseConnectionString()) { Database = dbName };
            // Kept so that finally can restore it even when the test throws.
            InstanceParameters before = Settings.InstanceSettings;
            Settings.InstanceSettings = new InstanceParameters("Tests.HOSTINSTANCE", dir, builder.ConnectionString, InstanceType.Host, null, null, null, -1);
            try
            {
                test(dir);
            }
            finally
            {
                Settings.InstanceSettings = before;
                // Pooled connections would keep the test database open, so the pools are cleared
                // before the drop, and FORCE ends any connections that remain.
                NpgsqlConnection.ClearAllPools();
                // Runs after the settings are restored, so the drop goes through the original
                // database and not through the one being dropped.
                new DynamicORM().RunCommandWithoutTransaction(new SqlStatementQuery("DROP DATABASE IF EXISTS \"" + dbName + "\" WITH (FORCE)"));
                Directory.Delete(dir, true);
            }
        }
    }
}
