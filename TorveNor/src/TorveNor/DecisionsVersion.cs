using System;
using System.IO;

namespace TorveNor
{
    /// <summary>
    /// The version of this build and the version the installation ran before (kept in a file beside
    /// the server's assemblies).
    /// </summary>
    public static class DecisionsVersion
    {
        private static string VersionFile => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DecisionsVersion.txt");

        private static Version FULL_VERSION => typeof(DecisionsVersion).Assembly.GetName().Version;

        /// <summary>The version being upgraded from; this build's own when none was recorded.</summary>
        public static Version UPGRADE_FULL_VERSION
        {
            get { return File.Exists(VersionFile) ? Version.Parse(File.ReadAllText(VersionFile).Trim()) : FULL_VERSION; }
        }

        public static void WriteNewVersion()
        {
            File.WriteAllText(VersionFile, FULL_VERSION.ToString());
        }
    }
}
