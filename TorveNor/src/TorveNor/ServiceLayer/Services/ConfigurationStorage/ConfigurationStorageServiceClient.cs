using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ConfigurationStorage
{
    public class ConfigurationStorageServiceClient : ServiceClient<IConfigurationStorageService>
    {
        public byte[] GetConfigurationData(AbstractUserContext userContext, string configurationId) { return Call(s => s.GetConfigurationData(userContext, configurationId)); }
        public byte[] GetAnyConfigurationData(AbstractUserContext userContext, string configurationId) { return Call(s => s.GetAnyConfigurationData(userContext, configurationId)); }
        public ElementRegistration GetByID(AbstractUserContext userContext, string id) { return Call(s => s.GetByID(userContext, id)); }
        public UserCustomPageInfo[] GetUserCustomPages(AbstractUserContext userContext) { return Call(s => s.GetUserCustomPages(userContext)); }
        public byte[] GetThumbnail(AbstractUserContext userContext, string entityId) { return Call(s => s.GetThumbnail(userContext, entityId)); }
        public byte[] GetPreviewImage(AbstractUserContext userContext, string entityId) { return Call(s => s.GetPreviewImage(userContext, entityId)); }
    }
}
