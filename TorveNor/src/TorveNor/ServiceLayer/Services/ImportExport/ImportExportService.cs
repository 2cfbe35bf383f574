using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using TorveNor.Data.DataTypes;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ImportExport
{
    /// <summary>
    /// Imports the entities of export files (<see cref="EntitySerializer"/>): each is stored through the ORM.
    /// </summary>
    [AutoRegisterService("ImportExportService", typeof(IImportExportService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class ImportExportService : IImportExportService
    {
        public static readonly ImportExportService Instance = new ImportExportService();
        private static readonly Log log = new Log("ImportExport");

        public IORMEntity[] ReadAllEntitiesFromFile(AbstractUserContext userContext, FileData file)
        {
            return EntitySerializer.Deserialize(file.Contents).Entities ?? new IORMEntity[0];
        }

        public void ImportFromFile(AbstractUserContext userContext, FileData file)
        {
            ImportEntities(ReadAllEntitiesFromFile(userContext, file));
        }

        public void ImportEntities(IORMEntity[] entities)
        {
            DynamicORM orm = new DynamicORM();
            foreach (IORMEntity entity in entities)
            {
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
