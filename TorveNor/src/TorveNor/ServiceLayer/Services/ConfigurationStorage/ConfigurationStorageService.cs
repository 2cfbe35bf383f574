using System;
using System.Linq;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ConfigurationStorage
{
    /// <summary>The stored elements of the configuration (<see cref="ElementRegistration"/>), through the ORM.</summary>
    public class ConfigurationStorageService
    {
        public static readonly ConfigurationStorageService Instance = new ConfigurationStorageService();
        private readonly ORM<ElementRegistration> orm = new ORM<ElementRegistration>();

        public ElementRegistration FindConfigurationInFolderByNameAndClassName(AbstractUserContext userContext, string folderId, string name, string className)
        {
            return orm.Fetch(new WhereCondition[] {
                new FieldWhereCondition("entity_folder_id", QueryMatchType.Equals, folderId),
                new FieldWhereCondition("entity_name", QueryMatchType.Equals, name),
                new FieldWhereCondition("class_name", QueryMatchType.Equals, className) }, false, true).FirstOrDefault();
        }

        public void Save(AbstractUserContext userContext, ElementRegistration element)
        {
            if (string.IsNullOrEmpty(element.ComponentRegistrationId)) element.ComponentRegistrationId = Guid.NewGuid().ToString();
            orm.Store(element);
        }
    }
}
