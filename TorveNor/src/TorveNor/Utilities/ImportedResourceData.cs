using System;
using System.IO;

namespace TorveNor.Utilities
{
    /// <summary>
    /// A file as it was when imported: a later change of its date or size marks it for import again.
    /// </summary>
    [Serializable]
    public class ImportedResourceData
    {
        public string FileName { get; set; }
        public DateTime ModifiedDate { get; set; }
        public long FileSize { get; set; }

        public static ImportedResourceData Create(FileInfo file)
        {
            return new ImportedResourceData { FileName = file.Name, ModifiedDate = file.LastWriteTimeUtc, FileSize = file.Length };
        }

        /// <summary>True when the file has not changed since it was imported.</summary>
        public bool Equals(FileInfo file)
        {
            return IsSameAs(file);
        }

        internal bool IsSameAs(FileInfo file)
        {
            return ModifiedDate == file.LastWriteTimeUtc && FileSize == file.Length;
        }
    }
}
