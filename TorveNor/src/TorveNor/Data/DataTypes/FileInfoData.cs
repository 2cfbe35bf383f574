using System;
using System.IO;
using System.Runtime.Serialization;

namespace TorveNor.Data.DataTypes
{
    /// <summary>A file's name, size and date, as the service fetcher lists the files it serves.</summary>
    [DataContract]
    public class FileInfoData
    {
        public FileInfoData() { }

        public FileInfoData(string path) : this(new FileInfo(path)) { }

        public FileInfoData(FileInfo file)
        {
            FileName = file.Name;
            Length = file.Length;
            LastModified = file.LastWriteTimeUtc;
        }

        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public long Length { get; set; }

        [DataMember]
        public DateTime LastModified { get; set; }
    }
}
