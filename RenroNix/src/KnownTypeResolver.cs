using System;
using System.IO;
using System.Reflection;
using TorveNor;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Utilities;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace RenroNix
{
    /// <summary>
    /// Keeps a stored size and last-write time for each library file so that type information is
    /// rebuilt only when the file has changed.
    /// </summary>
    internal class KnownTypesSourceHelper
    {
        private static Log log = new Log(typeof(KnownTypesSourceHelper));
        public const string DECISONSFRAMEWORK_SOURCE_NAME = "TorveNor.dll";
        public const string RUNTIME_COMPILED_ASSEMBLY_SOURCE_NAME = "RuntimeCompiledAssembly.dll";

        /// <summary>
        /// Determine if the source needs to be updated (current version is older than an existing version).
        /// </summary>
        /// <param name="sourceName">Name of the source</param>
        /// <param name="assembly">The assembly to compare</param>
        /// <returns></returns>
        public static bool NeedsUpdate(string sourceName, Assembly assembly)
        {
            if (sourceName == null)
                throw new ArgumentNullException("sourceName");
            // A null assembly throws NullReferenceException here rather than
            // ArgumentNullException.
            return NeedsUpdate(sourceName, assembly.Location);
        }

        /// <summary>
        /// Determine if the source needs to be updated (current version is older than an existing version).  
        /// This does a cheap way of determining, the file needs to differ only in size or modified date.
        /// </summary>
        /// <param name="sourceName"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static bool NeedsUpdate(string sourceName, string filePath)
        {
            // FileInfo does not require the file to exist, but reading Length on a missing file
            // throws FileNotFoundException.
            return NeedsUpdate(sourceName, new FileInfo(filePath));
        }

        public static bool NeedsUpdate(string sourceName, FileInfo fileInfo)
        {
            if (sourceName == null)
                throw new ArgumentNullException("sourceName");
            if (fileInfo == null)
                throw new ArgumentNullException("fileInfo");
            return NeedsUpdate(sourceName, fileInfo.LastWriteTime, fileInfo.Length);
        }

        /// <summary>
        /// Determine if the source needs to be updated (current version is older than an existing version).  
        /// This does a cheap way of determining, the file needs to differ only in size or modified date.
        /// </summary>
        /// <param name="sourceName"></param>
        /// <param name="modifiedDate"></param>
        /// <param name="fileSize"></param>
        /// <returns></returns>
        public static bool NeedsUpdate(string sourceName, DateTime modifiedDate, long fileSize)
        {
            if (sourceName == null)
                throw new ArgumentNullException("sourceName");

            // Sources are keyed by name, so the fetch returns at most one stored row.
            ORM<KnownTypeSource> orm = new ORM<KnownTypeSource>();
            KnownTypeSource dbVersion = orm.Fetch(sourceName);
            if (dbVersion != null)
            {
                log.LogDebug("filesize (db){0} : (file){1}, modified date (db){2} : (file){3}", dbVersion.FileSize, fileSize, dbVersion.ModifiedDate, modifiedDate);
            }
            else
            {
                log.LogDebug("source '{0}' was not found", sourceName);
            }

            // An update is needed when there is no stored row, when the size differs, or when the
            // file is at least one second newer than the stored date. The one-second margin
            // absorbs precision lost in storage: stored 10:00:00.000 against a file time of
            // 10:00:00.700 with equal size gives false, while 10:00:01.000 gives true. The date
            // comparison still runs when the row is missing, which then dereferences null.
            return !(dbVersion != null && dbVersion.FileSize == fileSize) || dbVersion.ModifiedDate + TimeSpan.FromSeconds(1) <= modifiedDate;
        }

        /// <summary>
        /// Update the source entry
        /// </summary>
        /// <param name="sourceName">The name of the source</param>
        /// <param name="assembly"></param>
        public static void UpdateSource(string sourceName, Assembly assembly)
        {
            if (sourceName == null)
                throw new ArgumentNullException("sourceName");
            if (assembly == null)
                throw new ArgumentNullException("assembly");
            UpdateSource(sourceName, assembly.Location);
        }

        /// <summary>
        /// Update the source entry
        /// </summary>
        /// <param name="sourceName">The name of the source</param>
        /// <param name="filePath"></param>
        public static void UpdateSource(string sourceName, string filePath)
        {
            if (sourceName == null)
                throw new ArgumentNullException("sourceName");
            UpdateSource(sourceName, new FileInfo(filePath));
        }

        /// <summary>
        /// Update the source entry
        /// </summary>
        /// <param name="sourceName">The name of the source</param>
        /// <param name="fileInfo"></param>
        public static void UpdateSource(string sourceName, FileInfo fileInfo)
        {
            if (fileInfo == null)
                throw new ArgumentNullException("fileInfo");
            UpdateSource(sourceName, fileInfo.Length, fileInfo.LastWriteTime);
        }

        /// <summary>
        /// Update the file size and modified date.
        /// </summary>
        /// <param name="sourceName"></param>
        /// <param name="fileSize"></param>
        /// <param name="lastModified"></param>
        public static void UpdateSource(string sourceName, long fileSize, DateTime lastModified)
        {
            // The stored row is keyed by SourceName, so storing a new entity replaces the previous
            // size and date for that source.
            KnownTypeSource source = new KnownTypeSource
                                     {
                                         SourceName = sourceName,
                                         FileSize = fileSize,
                                         ModifiedDate = lastModified
                                     };

            ORM<KnownTypeSource> orm = new ORM<KnownTypeSource>();
            orm.Store(source);
        }

    }

    /// <summary>
    /// keep track of source versions. We use a cheap but accurate way of determining 
    /// if a source has been modified by comparing the file date and size.
    /// </summary>
    [ORMEntity]
    internal class KnownTypeSource : BaseORMEntity
    {
        /// <summary>
        /// the name of the source
        /// </summary>
        [ORMPrimaryKeyField("source_name")]
        public String SourceName { get; set; }

        /// <summary>
        /// The modified date of the source
        /// </summary>
        [ORMField("modifier_date")]
        public DateTime ModifiedDate { get; set; }

        /// <summary>
        /// The file size of the source
        /// </summary>
        [ORMField("file_size")]
        public long FileSize { get; set; }
    }

}
