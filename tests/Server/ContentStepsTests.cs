/*
 * Runs boot steps that prepare stored content one at a time, each followed by reads of what it
 * stored: the Getting Started folder, the core DLL record and auto-registered elements, defined
 * types for JSON structures, the Lucene full-text index, the removed Lucene job, and missing flow
 * and rule behaviors. Rows are seeded through ORM<T>, with fresh GUID ids where possible, so
 * earlier runs do not interfere. The Element helper stores an element registration with a
 * serialized definition for the behavior test, and ApprovalBehavior gives that test a flow
 * behavior of its own type.
 */
using System;
using System.IO;
using System.Linq;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Store;
using RenroNix;
using RenroNix.BootInitializers;
using TorveNor.Data.ORMapper;
using TorveNor.Design;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.DataStructure;
using TorveNor.Design.Flow;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.RootNodes;
using TorveNor.ServiceLayer.Services.ScheduledJob;
using TorveNor.ServiceLayer.Services.ScheduledJob.Jobs;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities;
using Xunit;

namespace Tests.Server
{
    /// <summary>Boot steps that prepare stored content (folders, registrations, types, the full-text index). Needs the local PostgreSQL.</summary>
    [Collection("Server")]
    public class ContentStepsTests
    {
        /// <summary>
        /// The id under which the test expects the step to store the Getting Started folder.
        /// </summary>
        const string GettingStarted = "24e3657b-2fdf-11e9-bba1-08002714dd2e";

        [Fact]
        public void GettingStartedFolderIsMadeOnlyOnAFirstStartAndOnlyWhenMissing()
        {
            var folders = new ORM<RootNodeFolder>();
            // This run creates the folder; a second run after disabling it must leave the stored
            // state alone rather than overwrite it.
            new InitializeGettingStartedFolder().Initialize();
            RootNodeFolder folder = folders.Fetch(GettingStarted);
            Assert.Equal("Getting Started", folder.EntityName);
            folder.IsEnabled = false;
            folders.Store(folder);
            new InitializeGettingStartedFolder().Initialize();
            Assert.False(folders.Fetch(GettingStarted).IsEnabled);

            var boots = new ORM<SystemBootRecord>();
            // With boot records stored the start no longer counts as a first one, so after the
            // folder is deleted the step must not recreate it; the records are deleted again so
            // later tests start from the same state.
            SystemBootRecord[] records = { new SystemBootRecord { Id = "boot-1" }, new SystemBootRecord { Id = "boot-2" } };
            foreach (var r in records) boots.Store(r);
            folders.Delete(folder);
            new InitializeGettingStartedFolder().Initialize();
            Assert.Null(folders.Fetch(GettingStarted));
            foreach (var r in records) boots.Delete(r);
        }

        [Fact]
        public void CoreDllIsRecordedAndAModulesStepsAreRegistered()
        {
            string core = typeof(DynamicORM).Assembly.Location;
            // The step records the core DLL as an imported data source, found again by its
            // directory and file name.
            new CheckRegistrationOfFlowTypesInCoreDll().Initialize();
            Assert.True(ImportedResources.GetImportedDataSourceForPathAndFileName(Path.GetDirectoryName(core), Path.GetFileName(core)).Equals(new FileInfo(core)));

            // Scanning the scripting assembly stores a registration for ScriptStep, keyed by its
            // full type name, with its display name and categories.
            AutoRegisterElementHelper.Process(typeof(Scripting.ScriptStep).Assembly);
            AutoRegisteredElement step = new ORM<AutoRegisteredElement>().Fetch(typeof(Scripting.ScriptStep).FullName);
            Assert.Equal("Script Step", step.EntityName);
            Assert.Equal(new[] { "Integration", "Scripting" }, step.Categories);
        }

        [Fact]
        public void JsonStructureGetsADefinedTypePerObjectUnlessItHasSome()
        {
            var orm = new ORM<JsonDataStructure>();
            var order = new JsonDataStructure { Id = Guid.NewGuid().ToString(), EntityName = "Order", JsonText = "{\"id\":1,\"customer\":{\"name\":\"a\"},\"lines\":[{\"sku\":\"x\"}]}" };
            var done = new JsonDataStructure { Id = Guid.NewGuid().ToString(), EntityName = "Done", JsonText = "{}", DefinedDataStructureIds = new[] { "kept" } };
            orm.Store(order);
            orm.Store(done);

            new GenerateDefinedTypesForJsonStructure().Initialize();

            string[] names = orm.Fetch(order.Id).DefinedDataStructureIds.Select(id => new ORM<DefinedDataStructure>().Fetch(id).EntityName).ToArray();
            // One defined structure per JSON object: the root as Order, the nested customer object
            // as Order.customer, and the objects in the lines array as Order.lines.
            Assert.Equal(new[] { "Order", "Order.customer", "Order.lines" }, names);
            // A structure that already has defined ids is skipped, so "kept" stays its only one.
            Assert.Equal(new[] { "kept" }, orm.Fetch(done.Id).DefinedDataStructureIds);
        }

        [Fact]
        public void RebuiltIndexFindsAnElementByAWordOfItsName()
        {
            string id = Guid.NewGuid().ToString();
            new ORM<ElementRegistration>().Store(new ElementRegistration { ComponentRegistrationId = id, EntityName = "Quarterly Invoice Approval", ElementType = ElementType.Flow });
            // Switched to a control instance whose path is a new temporary directory before the
            // rebuild, keeping the index this test reads apart from any earlier one.
            Settings.InstanceSettings = new InstanceParameters("Tests.CONTROLINSTANCE", Path.Combine(Path.GetTempPath(), "lucene_" + Guid.NewGuid().ToString("N")), Settings.InstanceSettings.DatabaseConnectString, InstanceType.ControlInstance, null, null, null, -1);

            new RebuildLuceneIndex().Initialize();

            using (var reader = DirectoryReader.Open(FSDirectory.Open(LuceneFullTextListenerJob.IndexDirectory)))
            {
                var searcher = new IndexSearcher(reader);
                // A TermQuery is not analyzed, so the lowercase term "invoice" matches only if the
                // name field was indexed as lowercase tokens; each hit's stored id field
                // identifies the element.
                TopDocs hits = searcher.Search(new TermQuery(new Term("name", "invoice")), 10);
                Assert.Contains(id, hits.ScoreDocs.Select(d => searcher.Doc(d.Doc).Get("id")));
            }
        }

        [Fact]
        public void LuceneJobIsRemovedAndItsAbsenceIsNoError()
        {
            var jobs = new ORM<JobSchedule>();
            jobs.Store(new JobSchedule { Id = "RebuildingLuceneFullTextData_Job", EntityName = "Rebuild full text" });
            new RemoveLuceneFullTextJob().Initialize();
            Assert.Null(jobs.Fetch("RebuildingLuceneFullTextData_Job"));
            // A second run, with the job already gone, must not throw.
            new RemoveLuceneFullTextJob().Initialize();
        }

        [Fact]
        public void MissingBehaviorsAreReadFromTheStoredFlowsAndRules()
        {
            var orm = new ORM<ElementRegistration>();
            // A flow with an explicit behavior, a rule with none, and a flow with no stored
            // definition at all.
            ElementRegistration flow = Element(ElementType.Flow, new TorveNor.Design.Flow.Flow { Name = "f", Behavior = new ApprovalBehavior() });
            ElementRegistration rule = Element(ElementType.Rule, new Rule { Name = "r" });
            ElementRegistration empty = Element(ElementType.Flow, null);

            new PopulateMissingRuleFlowBehavior().Initialize();

            Assert.Equal(typeof(ApprovalBehavior).FullName, orm.Fetch(flow.Id).BehaviorType);
            // A rule without a behavior gets DefaultRuleBehavior, while the element with no data
            // keeps a null behavior type.
            Assert.Equal(typeof(DefaultRuleBehavior).FullName, orm.Fetch(rule.Id).BehaviorType);
            Assert.Null(orm.Fetch(empty.Id).BehaviorType);
        }

        static ElementRegistration Element(ElementType type, object definition)
        {
            // ElementAttribute repeats the element type; the definition is serialized with
            // ObjectGraphSerializer and set as the element's data only when one is given.
            var element = new ElementRegistration { ComponentRegistrationId = Guid.NewGuid().ToString(), EntityName = "e", ElementType = type, ElementAttribute = new[] { type } };
            if (definition != null) element.SetData(ObjectGraphSerializer.Serialize(definition));
            new ORM<ElementRegistration>().Store(element);
            return element;
        }
    }

    /// <summary>
    /// A memberless flow behavior in the test assembly, so the stored flow carries a behavior type
    /// the step must read back by name.
    /// </summary>
    [Writable]
    public class ApprovalBehavior : IFlowBehavior
    {
    }
}
