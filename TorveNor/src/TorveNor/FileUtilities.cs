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

        /// <summary>Copies the file to "name.1" after moving the older copies up by one ("name.1" to "name.2"...); keeps that many.</summary>
        public static void BackupFile(FileInfo file, int copiesToKeep)
        {
            if (!file.Exists) return;
            for (int i = copiesToKeep - 1; i >= 1; i--)
                if (File.Exists(file.FullName + "." + i)) File.Copy(file.FullName + "." + i, file.FullName + "." + (i + 1), true);
            file.CopyTo(file.FullName + ".1", true);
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
