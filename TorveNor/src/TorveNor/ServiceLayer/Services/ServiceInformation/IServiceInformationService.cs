/*
 * Service contract for describing hosted services, their operations and the data types they use,
 * and for listing the stored named sessions; each operation takes the caller's user context first.
 */
using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ServiceInformation
{
    [ServiceContract]
    public interface IServiceInformationService
    {
        [OperationContract] DecisionsServiceInfo GetServiceInfo(AbstractUserContext userContext, string serviceName);
        [OperationContract] ServiceMethodInfo GetMethodInfo(AbstractUserContext userContext, string serviceName, string methodName);
        [OperationContract] NamedSession[] GetAllNamedSession(AbstractUserContext userContext);
        [OperationContract] ServiceInformation GetServiceInformation(AbstractUserContext userContext, string serviceName);
        /// <summary>
        /// Takes a full type name, not a service name.
        /// </summary>
        [OperationContract] ServiceUsedDataType[] GetServiceUsedDataTypes(AbstractUserContext userContext, string typeName);
    }
}
