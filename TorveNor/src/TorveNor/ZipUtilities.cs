/*
 * Extracts zip archive entries into a directory, keeping their folder structure. UnzipFile is
 * UnzipFileWithAction with a filter that accepts every entry.
 */
using System;
using System.IO;
using System.IO.Compression;
using TorveNor.Data.DataTypes;

namespace TorveNor
{
    /// <summary>Extracts zip files.</summary>
    public static class ZipUtilities
    {
        public static void UnzipFile(FileInfo zipFile, DirectoryInfo targetDirectory)
        {
            UnzipFileWithAction(zipFile, targetDirectory, info => true);
        }

        /// <summary>Extracts the entries for which <paramref name="extract"/> is true (it sees each entry's name, size and date).</summary>
        public static void UnzipFileWithAction(FileInfo zipFile, DirectoryInfo targetDirectory, Func<FileInfoData, bool> extract)
        {
            using (ZipArchive archive = ZipFile.OpenRead(zipFile.FullName))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    // Entries whose name ends in "/" are folder entries and carry no data.
                    if (entry.FullName.EndsWith("/")) continue;
                    // The filter sees only the entry's file name, not its folder path, along with
                    // its size and its modification time in UTC.
                    FileInfoData info = new FileInfoData { FileName = entry.Name, Length = entry.Length, LastModified = entry.LastWriteTime.UtcDateTime };
                    if (!extract(info)) continue;
                    string target = Path.GetFullPath(Path.Combine(targetDirectory.FullName, entry.FullName));
                    // The full path is normalized first, so an entry whose ".." segments would
                    // land outside targetDirectory is skipped.
                    if (!target.StartsWith(targetDirectory.FullName, StringComparison.Ordinal)) continue;
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    // Missing folders are created first, and an existing file at the target is
                    // overwritten.
                    entry.ExtractToFile(target, true);
                }
            }
        }
    }
}
