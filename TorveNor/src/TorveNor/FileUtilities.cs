using System;
using System.IO;

namespace TorveNor
{
    public static class FileUtilities
    {
        /// <summary>Creates the directory unless it exists or no path is given.</summary>
        public static void CheckExistsAndCreateDir(string path)
        {
            if (!string.IsNullOrEmpty(path) && !Directory.Exists(path))
                Directory.CreateDirectory(path);
        }

        /// <summary>A new, empty directory under the system's temp folder.</summary>
        public static DirectoryInfo CreateTempDirectory()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "TorveNor_" + Guid.NewGuid().ToString("N")));
        }

        public static void DirectoryDelete(string path, bool recursive)
        {
            Directory.Delete(path, recursive);
        }
    }
}
