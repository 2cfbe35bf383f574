using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ConfigurationStorage
{
    [ServiceContract]
    public interface IConfigurationStorageService
    {
        [OperationContract] byte[] GetConfigurationData(AbstractUserContext userContext, string configurationId);
        [OperationContract] byte[] GetAnyConfigurationData(AbstractUserContext userContext, string configurationId);
        [OperationContract] ElementRegistration GetByID(AbstractUserContext userContext, string id);
        [OperationContract] UserCustomPageInfo[] GetUserCustomPages(AbstractUserContext userContext);
        [OperationContract] byte[] GetThumbnail(AbstractUserContext userContext, string entityId);
        [OperationContract] byte[] GetPreviewImage(AbstractUserContext userContext, string entityId);
    }
}
