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
        [Fact]
        public void CodeBucketsAreBuiltAndLoaded()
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
