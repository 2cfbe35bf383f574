/*
 * Records which module files have been installed, one ORM row per file, keyed by module name,
 * resource type and file name. SaveResource builds a row from a FileInfo and stores it, and
 * BeforeSave stamps the save time and recomputes the key. NeedsInstallation fetches by that same
 * key and compares the stored size and time with the file on disk.
 */
using System;
using System.IO;
using TorveNor.Data.ORMapper;

namespace RenroNix
{
    [ORMEntity()]
    public class ModuleResource : BaseORMEntity
    {
        string id;

        [ORMPrimaryKeyField()]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        ResourceType type;

        [ORMField("type")]
        public ResourceType Type
        {
            get { return type; }
            set { type = value; }
        }

        string moduleName;

        [ORMField("module_name")]
        public string ModuleName
        {
            get { return moduleName; }
            set { moduleName = value; }
        }

        string fileName;

        [ORMField("file_name")]
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        DateTime modifiedDate;

        [ORMField("modifier_date")]
        public DateTime ModifiedDate
        {
            get { return modifiedDate; }
            set { modifiedDate = value; }
        }

        long fileSize;

        [ORMField("file_size")]
        public long FileSize
        {
            get { return fileSize; }
            set { fileSize = value; }
        }
        /// <summary>
        /// Any Id the caller set is replaced by the key built from Type, ModuleName and FileName,
        /// and ModifiedDate becomes the save time rather than the file's write time.
        /// </summary>
        public override void BeforeSave()
        {
            base.BeforeSave();
            ModifiedDate = DateTime.Now;
            Id = MakeID(Type, ModuleName, FileName);
        }
        // The object an imported file created (set by the module import).
        [ORMField("object_id")]
        public string ObjectId { get; set; }
        [ORMField("object_type")]
        public string ObjectType { get; set; }
        [ORMField("entity_name")]
        public string EntityName { get; set; }
        [ORMField("entity_short_name")]
        public string EntityShortName { get; set; }

        /// <summary>
        /// True when the file was never installed for the module, or changed (size, or written after it was saved) since.
        /// </summary>
        public static bool NeedsInstallation(ResourceType type, FileInfo file, string moduleName)
        {
            ModuleResource saved = new ORM<ModuleResource>().Fetch(MakeID(type, moduleName, file.Name));
            // A size mismatch alone is enough, so a file with a new length counts as changed even
            // if it was written before the save.
            return saved == null || saved.FileSize != file.Length || file.LastWriteTime > saved.ModifiedDate;
        }

        public static void SaveResource(ResourceType type, FileInfo file, string moduleName, string objectId = null, string objectType = null, string entityName = null, string entityShortName = null)
        {
            // Id and ModifiedDate are not set here; only BeforeSave assigns them.
            new ORM<ModuleResource>().Store(new ModuleResource { Type = type, ModuleName = moduleName, FileName = file.Name, FileSize = file.Length,
                ObjectId = objectId, ObjectType = objectType, EntityName = entityName, EntityShortName = entityShortName });
        }

        public static string MakeID(ResourceType type, string moduleName, string fileName)
        {
            // The enum prints its member name, so module core, SQLScript and init.sql give
            // core/SQLScript/init.sql; renaming a member or module changes the key.
            return String.Format("{0}/{1}/{2}", moduleName, type, fileName);
        }
    }
}
