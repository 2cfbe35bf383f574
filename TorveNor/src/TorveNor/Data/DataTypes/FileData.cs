/*
 * Pairs a file name with its bytes. ReadFileData loads a whole file from disk into one. FileType
 * and Length are worked out from the name and contents without touching the disk.
 */
using System.IO;
using TorveNor.Design.ConfigurationStorage.Attributes;

namespace TorveNor.Data.DataTypes
{
    /// <summary>A file's name and contents, as flow data.</summary>
    [Writable]
    public class FileData
    {
        public FileData() { }

        public FileData(string fileName, byte[] contents)
        {
            FileName = fileName;
            Contents = contents;
        }

        [WritableValue]
        public string FileName { get; set; }
        [WritableValue]
        public byte[] Contents { get; set; }

        public static FileData ReadFileData(string path)
        {
            // Reads the whole file into memory at once. The stored name drops the directory, so
            // logs/a.csv gives a.csv.
            return new FileData(Path.GetFileName(path), File.ReadAllBytes(path));
        }

        /// <summary>The file's extension without the dot ("csv", "xlsx"), or empty.</summary>
        public string FileType
        {
            // Only the last extension counts: report.tar.gz gives gz, and a name with no dot gives
            // an empty string.
            get { return string.IsNullOrEmpty(FileName) ? string.Empty : Path.GetExtension(FileName).TrimStart('.'); }
        }

        public long Length
        {
            // A null Contents counts as length zero instead of throwing.
            get { return Contents == null ? 0 : Contents.LongLength; }
        }
    }
}
