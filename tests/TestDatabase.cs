using RenroNix;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Utilities;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: Xunit.TestFramework("Tests.TestDatabase", "Tests")]

namespace Tests
{
    /// <summary>
    /// xunit's framework, the tests' database (Settings.xml beside Tests.dll, written by Tests.csproj) made first if it is
    /// missing, as the server's boot makes its own: the tests keep their data out of the program's database.
    /// </summary>
    public class TestDatabase : XunitTestFramework
    {
        public TestDatabase(IMessageSink messageSink) : base(messageSink)
        {
            Settings.InstanceSettings = new InstanceParameters("Tests.HOSTINSTANCE", ".", Settings.GetSettings().GetDatabaseConnectionString(), InstanceType.Host, null, null, null, -1);
            new EnforceDBExists().Initialize();
            Settings.InstanceSettings = null;
        }
    }
}
