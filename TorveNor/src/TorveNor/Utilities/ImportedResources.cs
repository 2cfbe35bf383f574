/*
 * Tracks which files of one directory have been imported, keeping a list of ImportedResourceData
 * records in an XML file in that directory. The constructor loads the list once. Every mutating
 * method changes the in-memory list and then rewrites the whole file through Save. File names are
 * compared case-insensitively throughout. An instance never rereads the file, so it misses records
 * that other instances save after it was built; the static helpers each load a fresh instance from
 * disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace TorveNor.Utilities
{
    /// <summary>
    /// The files of a directory already imported, kept in ImportedResources.xml in that directory.
    /// </summary>
    public class ImportedResources
    {
        public const string FileName = "ImportedResources.xml";
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(List<ImportedResourceData>));
        private readonly string path;
        private readonly List<ImportedResourceData> resources;

        public ImportedResources(string path)
        {
            this.path = path;
            string file = Path.Combine(path, FileName);
            if (File.Exists(file))
                using (Stream stream = File.OpenRead(file))
                    resources = (List<ImportedResourceData>)serializer.Deserialize(stream);
            else
                resources = new List<ImportedResourceData>();
        }

        /// <summary>The files matching the pattern that were never imported or changed since.</summary>
        public FileInfo[] GetAllNonImportedResources(string searchPattern)
        {
            // A file counts as imported only if some record has its name and IsSameAs accepts it;
            // every other matching file is returned.
            return new DirectoryInfo(path).GetFiles(searchPattern)
                .Where(f => !resources.Any(r => String.Equals(r.FileName, f.Name, StringComparison.OrdinalIgnoreCase) && r.IsSameAs(f))).ToArray();
        }

        /// <summary>The recorded files matching the pattern (a file deleted since is returned too, not existing).</summary>
        public FileInfo[] GetAllImportedResources(string searchPattern = "*")
        {
            // The wildcard pattern becomes an anchored, case-insensitive regex. For example,
            // "*.xml" escapes to "\*\.xml" and ends up as "^.*\.xml$".
            Regex pattern = new Regex("^" + Regex.Escape(searchPattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase);
            return resources.Where(r => pattern.IsMatch(r.FileName)).Select(r => new FileInfo(Path.Combine(path, r.FileName))).ToArray();
        }

        public void RemoveResource(string name)
        {
            resources.RemoveAll(r => String.Equals(r.FileName, name, StringComparison.OrdinalIgnoreCase));
            // The file is rewritten even when no record matched.
            Save();
        }

        public bool ContainsResource(string name)
        {
            return resources.Any(r => String.Equals(r.FileName, name, StringComparison.OrdinalIgnoreCase));
        }

        public void AddResource(FileInfo file)
        {
            // No existing record is removed here, so adding the same name twice keeps two records.
            // UpdateResource removes the old record first.
            resources.Add(ImportedResourceData.Create(file));
            Save();
        }

        public void UpdateResource(FileInfo file)
        {
            resources.RemoveAll(r => String.Equals(r.FileName, file.Name, StringComparison.OrdinalIgnoreCase));
            AddResource(file);
        }

        public static ImportedResourceData GetImportedDataSourceForPathAndFileName(string path, string fileName)
        {
            return new ImportedResources(path).resources.FirstOrDefault(r => String.Equals(r.FileName, fileName, StringComparison.OrdinalIgnoreCase));
        }

        public static void DeleteImportedResources(string path, string fileName)
        {
            ImportedResources imported = new ImportedResources(path);
            imported.resources.RemoveAll(r => String.Equals(r.FileName, fileName, StringComparison.OrdinalIgnoreCase));
            imported.Save();
        }

        public static void StoreImportedDataResource(string path, ImportedResourceData data)
        {
            ImportedResources imported = new ImportedResources(path);
            imported.resources.Add(data);
            imported.Save();
        }

        private void Save()
        {
            // File.Create truncates an existing file, so the saved list fully replaces the
            // previous contents.
            using (Stream stream = File.Create(Path.Combine(path, FileName)))
                serializer.Serialize(stream, resources);
        }
    }
}
