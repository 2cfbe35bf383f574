/*
 * Tests the log's file output: a debug line is formatted from its arguments, and a Silverlight
 * compile that lacks a reference assembly logs a warning naming the output path and the missing
 * file.
 */
using System.IO;
using TorveNor;
using TorveNor.Utilities;
using Xunit;

namespace Tests.Core
{
    public class LogTests
    {
        [Fact]
        public void WritesToTheInstanceLogFile()
        {
            // The random folder does not exist yet, so writing the log must create it.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "Server.log");
            Log.LogFilePath = path;
            new Log("Server").LogDebug(null, "step {0}", 7);
            Assert.Contains("step 7", File.ReadAllText(path));
        }

        [Fact]
        public void AWarningNamesWhatItsArgumentsName()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Log.LogFilePath = Path.Combine(dir, "Server.log");
            string missing = Path.Combine(dir, "System.Windows.dll");
            // No source files are placed in the directory; the missing reference path alone
            // decides that the target is skipped and why.
            CodeCompiler.CompileFromDirectory(dir, Path.Combine(dir, "SL.dll"), false, TargetFramework.Silverlight, new[] { missing });
            Assert.Contains("[WARN] CodeCompiler: Silverlight target not compiled, '" + Path.Combine(dir, "SL.dll") + "' not written: its reference assemblies are not on this machine (" + missing + ")", File.ReadAllText(Log.LogFilePath));
        }
    }
}
