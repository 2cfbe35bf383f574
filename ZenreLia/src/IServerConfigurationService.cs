using System.ServiceModel;
using TorveNor.ServiceLayer.Services.ServerManagement;
using TorveNor.ServiceLayer.Utilities;

namespace ZenreLia
{
    /// <summary>
    /// The server's local configuration service (ServerConfigurationService). Name and
    /// namespace are WCF's defaults, the same as the client's copy in ZalvoVia.Security.
    /// </summary>
    [ServiceContract]
    public interface IServerConfigurationService
    {
        [OperationContract]
        ServerConfiguration GetConfiguration();

        [OperationContract]
        string[] GetRunningUserInstances(AbstractUserContext userContext, string userEmail);

        [OperationContract]
        Server GetServerHostingInstance(AbstractUserContext userContext, string instanceName);

        [OperationContract]
        void CheckUserContext(AbstractUserContext userContext);
    }
}
