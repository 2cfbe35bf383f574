using System;
using System.IO;
using RenroNix;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities;
using TorveNor.Utilities.CodeGeneration.CodeBucket;
using Xunit;

namespace Tests.Server
{
    /// <summary>Needs the local PostgreSQL of scripts/start-db.sh.</summary>
    [Collection("Server")]
    public class CodeBucketsTests
    {
        /// <summary>
        /// In a domain of its own, as the server runs each instance: in the tests' domain an instance's boot run by another
        /// test has already loaded a GeneratedCodeBuckets assembly (of no buckets), and loading the new file gives that one.
        /// </summary>
        [Fact]
        public void CodeBucketsAreBuiltAndLoaded()
        {
            AppDomain domain = AppDomain.CreateDomain("Tests.CodeBuckets", null, AppDomain.CurrentDomain.SetupInformation);
            try { domain.DoCallBack(BuildAndLoad); }
            finally { AppDomain.Unload(domain); }
        }

        static void BuildAndLoad()
        {
            string baseDir = Path.Combine(Path.GetTempPath(), "rnx-cb-" + Guid.NewGuid().ToString("N"));
            Settings.InstanceSettings = new InstanceParameters("Tests.CONTROLINSTANCE", baseDir, Settings.GetSettings().GetDatabaseConnectionString(), InstanceType.ControlInstance, null, null, null, -1);
            string ns = "CB" + Guid.NewGuid().ToString("N");
            var orm = new ORM<CodeBucketHeader>();
            var bucket = new CodeBucketHeader { Name = "Hello", Code = "namespace " + ns + " { public class Hello { public string Say() { return TorveNor.ServiceLayer.Settings.InstanceSettings.AppDomainName; } } }" };
            orm.Store(bucket);
            try
            {
                new EnsureInstanceDirectories().Initialize();
                new SyncAndLoadCodeBucketsAssemblies().Initialize();

                Type hello = TypeUtilities.FindTypeByFullName(ns + ".Hello");
                Assert.Equal("Tests.CONTROLINSTANCE", ((dynamic)Activator.CreateInstance(hello)).Say());
            }
            finally
            {
                orm.Delete(bucket);
                Directory.Delete(baseDir, true);
            }
        }
    }
}
