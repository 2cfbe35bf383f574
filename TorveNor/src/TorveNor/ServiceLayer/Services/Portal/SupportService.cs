/*
 * Packs the server's log folder into a timestamped zip inside a Support folder beside it, then
 * logs the package path as a warning.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Portal
{
    /// <summary>Support requests: the server's logs are packed as a zip in its Support folder, beside the Logs folder.</summary>
    [AutoRegisterService("SupportService", typeof(ISupportService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class SupportService : ISupportService
    {
        public void SendSupportData()
        {
            string logs = Path.GetDirectoryName(Log.LogFilePath);
            // Support is a sibling of the log folder: a log file at …/Logs/server.log gives
            // …/Support.
            string support = Path.Combine(Path.GetDirectoryName(logs), "Support");
            Directory.CreateDirectory(support);
            // Local time to the second; a second call within the same second names an existing
            // file, and ZipFile.CreateFromDirectory then throws.
            string package = Path.Combine(support, "Support-" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".zip");
            ZipFile.CreateFromDirectory(logs, package);
            new Log("Support").LogWarn("Support data packed: " + package);
        }
    }
}
