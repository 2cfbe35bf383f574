using System.IO;
using TorveNor;
using Xunit;

namespace Tests.Core
{
    public class LogTests
    {
        [Fact]
        public void WritesToTheInstanceLogFile()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "Server.log");
            Log.LogFilePath = path;
            new Log("Server").LogDebug(null, "step {0}", 7);
            Assert.Contains("step 7", File.ReadAllText(path));
        }
    }
}
