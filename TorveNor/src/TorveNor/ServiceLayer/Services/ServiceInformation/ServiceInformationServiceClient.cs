using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ServiceInformation
{
    public class ServiceInformationServiceClient : ServiceClient<IServiceInformationService>
    {
        public DecisionsServiceInfo GetServiceInfo(AbstractUserContext userContext, string serviceName) { return Call(s => s.GetServiceInfo(userContext, serviceName)); }
        public ServiceMethodInfo GetMethodInfo(AbstractUserContext userContext, string serviceName, string methodName) { return Call(s => s.GetMethodInfo(userContext, serviceName, methodName)); }
    }
}
