/*
 * Loads serialized entities into the store along two paths. Import reads each file with
 * ObjectGraphSerializer, collects per-file errors instead of stopping, and rewrites each entity's
 * EntityFolderID by the ImportOptions before storing. ImportFromFile reads one file with
 * EntitySerializer through ReadAllEntitiesFromFile and hands the entities to ImportEntities, which
 * stores them unchanged and logs each one. Both paths store through DynamicORM, which takes any
 * IORMEntity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using TorveNor.Data.DataTypes;
using TorveNor.Data.ORMapper;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.DataGraph;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ImportExport
{
    /// <summary>
    /// Imports exported entities: each file holds one entity or a list of them, written by the ObjectGraphSerializer;
    /// folders among them are stored first, then the other entities, each placed by its EntityFolderID as the option says.
    /// </summary>
    [AutoRegisterService("ImportExportService", typeof(IImportExportService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class ImportExportService : IImportExportService
    {
        public static readonly ImportExportService Instance = new ImportExportService();
        private static readonly Log log = new Log("ImportExport");

        [RegisterUser]
        public ImportResult Import(AbstractUserContext userContext, FileData[] files, string folderId, ImportOptions importOption)
        {
            AccountService.Instance.CheckUserContext(userContext);
            List<IORMEntity> entities = new List<IORMEntity>();
            List<string> errors = new List<string>();
            // A null files array counts as empty, so nothing is stored and the count is zero.
            foreach (FileData file in files ?? new FileData[0])
            {
                // Each file is read in its own try, so a broken file adds one "name: message" line
                // to errors and the others are still imported.
                try
                {
                    object read = ObjectGraphSerializer.Deserialize(file.Contents, ReferenceUpdatePolicy.NeverUpdate);
                    // A list result (any IEnumerable but a string) gives only its IORMEntity
                    // items; a single result is kept if it is an IORMEntity and dropped otherwise.
                    entities.AddRange(read is IEnumerable list && !(read is string) ? list.OfType<IORMEntity>() : new[] { read as IORMEntity }.Where(e => e != null));
                }
                catch (Exception ex)
                {
                    errors.Add(file.FileName + ": " + ex.Message);
                }
            }
            ORM<Folder.Folder> folders = new ORM<Folder.Folder>();
            DynamicORM orm = new DynamicORM();
            // Folders get sort key 0 and the rest 1, and OrderBy is stable, so a folder in the
            // same batch is stored before folders.Exists checks the entities placed in it.
            foreach (IORMEntity entity in entities.OrderBy(e => e is Folder.Folder ? 0 : 1))
            {
                // EntityFolderID is read by reflection; types without that property are stored
                // with no placement change.
                PropertyInfo folderProperty = entity.GetType().GetProperty("EntityFolderID");
                string entityFolderId = folderProperty == null ? null : (string)folderProperty.GetValue(entity, null);
                // IgnoreFolders moves every non-folder entity into folderId whatever it carried;
                // folders keep their own value.
                if (folderProperty != null && importOption == ImportOptions.IgnoreFolders && !(entity is Folder.Folder))
                    folderProperty.SetValue(entity, folderId, null);
                else if (folderProperty != null && (entityFolderId == null || !folders.Exists(entityFolderId)))
                {
                    // Reached when the entity has no folder id or one not yet stored. Example:
                    // with FolderHierarchyForMissingFolder and id "x" missing, EnsureFolder gets
                    // "x" as both of its first two arguments and folderId, and the entity keeps
                    // "x"; with any other option, or a null id, the entity moves into folderId.
                    if (importOption == ImportOptions.FolderHierarchyForMissingFolder && entityFolderId != null)
                        Folder.FolderService.Instance.EnsureFolder(entityFolderId, entityFolderId, folderId);
                    else
                        folderProperty.SetValue(entity, folderId, null);
                }
                orm.Store(entity);
            }
            // ImportedEntitiesCount is the number read; an exception from Store leaves the loop
            // instead of going into errors.
            return new ImportResult() { ImportedEntitiesCount = entities.Count, Errors = errors.ToArray() };
        }

        public IORMEntity[] ReadAllEntitiesFromFile(AbstractUserContext userContext, FileData file)
        {
            // A null Entities from EntitySerializer becomes an empty array, so ImportEntities then
            // stores nothing.
            return EntitySerializer.Deserialize(file.Contents).Entities ?? new IORMEntity[0];
        }

        public void ImportFromFile(AbstractUserContext userContext, FileData file)
        {
            ImportEntities(ReadAllEntitiesFromFile(userContext, file));
        }

        public void ImportEntities(IORMEntity[] entities)
        {
            DynamicORM orm = new DynamicORM();
            // Entities are stored in the order given, with no folder placement as Import does.
            foreach (IORMEntity entity in entities)
            {
                // Logged before Store, so the last debug line names the entity being stored when a
                // Store call fails.
                log.LogDebug("importing {0} {1}", entity.GetType().FullName, ORMPrimaryKeyFieldAttribute.GetKeyOnObject(entity, false));
                orm.Store(entity);
            }
        }

        /// <summary>The folders among the entities, in their order.</summary>
        public static List<IORMEntity> GetFoldersToImportFromAllEntities(List<IORMEntity> entities)
        {
            return entities.Where(e => e is Folder.Folder).ToList();
        }
    }
}
