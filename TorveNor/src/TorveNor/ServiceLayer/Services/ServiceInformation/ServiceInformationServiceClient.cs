/*
 * Client-side proxy for the service-information contract: each method hands the matching contract
 * call to the inherited Call and returns what it gives back.
 */
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ServiceInformation
{
    public class ServiceInformationServiceClient : ServiceClient<IServiceInformationService>
    {
        public DecisionsServiceInfo GetServiceInfo(AbstractUserContext userContext, string serviceName) { return Call(s => s.GetServiceInfo(userContext, serviceName)); }
        public ServiceInformation GetServiceInformation(AbstractUserContext userContext, string serviceName) { return Call(s => s.GetServiceInformation(userContext, serviceName)); }
        /// <summary>
        /// The typeName is a full type name, since the server resolves it with
        /// TypeUtilities.FindTypeByFullName.
        /// </summary>
        public ServiceUsedDataType[] GetServiceUsedDataTypes(AbstractUserContext userContext, string typeName) { return Call(s => s.GetServiceUsedDataTypes(userContext, typeName)); }
        public ServiceMethodInfo GetMethodInfo(AbstractUserContext userContext, string serviceName, string methodName) { return Call(s => s.GetMethodInfo(userContext, serviceName, methodName)); }
    }
}
