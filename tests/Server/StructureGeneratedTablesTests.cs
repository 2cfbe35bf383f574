/*
 * Checks that CheckStructureGeneratedTables creates a table for each defined data structure whose
 * entity type is loaded, and still completes when a structure names a type that isn't loaded.
 * GeneratedSampleStructure is the loaded type, mapped to generated_sample_structure. Its title
 * column is then counted in PostgreSQL's information_schema.
 */
using System;
using Npgsql;
using RenroNix;
using TorveNor.Data.ORMapper;
using TorveNor.Design.DataStructure;
using Xunit;

namespace Tests.Server
{
    /// <summary>An entity type as a code bucket generates it for a defined data structure.</summary>
    [ORMEntity("generated_sample_structure")]
    public class GeneratedSampleStructure
    {
        [ORMPrimaryKeyField]
        public string Id { get; set; }
        [ORMField]
        public string Title { get; set; }
    }

    /// <summary>The boot step CheckStructureGeneratedTables. Needs the local PostgreSQL.</summary>
    [Collection("Server")]
    public class StructureGeneratedTablesTests
    {
        [Fact]
        public void GeneratedTablesAreMadeForStructuresWhoseTypeIsLoaded()
        {
            var structures = new ORM<DefinedDataStructure>();
            // EntityName holds the full type name that the step resolves. The second structure's
            // name matches no loaded type.
            structures.Store(new DefinedDataStructure { Id = Guid.NewGuid().ToString(), EntityName = typeof(GeneratedSampleStructure).FullName });
            structures.Store(new DefinedDataStructure { Id = Guid.NewGuid().ToString(), EntityName = "Not.Generated.Yet" });
            new CheckStructureGeneratedTables().Initialize();
            // Enlist is turned off so this connection does not join an ambient System.Transactions
            // transaction.
            using (var connection = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(DynamicORM.DatabaseDriver.ConnectionString) { Enlist = false }.ConnectionString))
            {
                connection.Open();
                // The Title property is looked up as the lower-case column title. count(*) is a
                // bigint, so it is read as a long.
                var command = new NpgsqlCommand("SELECT count(*) FROM information_schema.columns WHERE table_name = 'generated_sample_structure' AND column_name = 'title'", connection);
                Assert.Equal(1L, (long)command.ExecuteScalar());
            }
        }
    }
}
