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

        /// <summary>The version being upgraded from, as text.</summary>
        public static string UPGRADE_FROM_VERSION => UPGRADE_FULL_VERSION.ToString();

        /// <summary>This build's version as text.</summary>
        public static string VERSION => FULL_VERSION.ToString();

        /// <summary>The code version (last part of the version) of this build.</summary>
        public static int CODE_VERSION => FULL_VERSION.Revision;

        /// <summary>The code version being upgraded from; 0 when none was recorded (a new installation).</summary>
        public static int UPGRADE_FROM_CODE_VERSION
        {
            get { return File.Exists(VersionFile) ? Version.Parse(File.ReadAllText(VersionFile).Trim()).Revision : 0; }
        }

        public static void WriteNewVersion()
        {
            File.WriteAllText(VersionFile, FULL_VERSION.ToString());
        }
    }
}
