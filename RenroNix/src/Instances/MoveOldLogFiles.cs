/*
 * At boot, moves every file directly in the application's base directory whose name ends in csv
 * into a Logs subfolder, appending .old to each name. The subfolder is created first if it is
 * missing.
 */
using System;
using TorveNor.ServiceLayer;
using System.IO;
using TorveNor;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Data.ORMapper;

namespace RenroNix.Instances
{
    public class MoveOldLogFiles : IBootInitializable
    {
        public void Initialize()
        {
            var logDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
            if (!Directory.Exists(logDir)) Directory.CreateDirectory(logDir);
            // Only the base directory itself is scanned, not its subfolders. The test is
            // case-sensitive and needs no dot, so a name ending in datacsv matches while one
            // ending in .CSV does not.
            foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
            {
                if (file.EndsWith(("csv")))
                {
                    try
                    {
                        // A move that throws, such as when Logs already holds a file of that name,
                        // leaves the file in place, and the loop goes on.
                        File.Move(file, Path.Combine(logDir,Path.GetFileName(file) + ".old"));
                    }
                    catch
                    {

                    }
                }
            }
        }

        public int Ordinal => -1000;
        public InitializableHost[] Environments => new[] { InitializableHost.ControlInstance, InitializableHost.ServerHost, InitializableHost.ServerUnmanaged, InitializableHost.User };
        public InitializablePhase Phase => InitializablePhase.Business;
        public string Name => "Move Log Files";
    }
}
