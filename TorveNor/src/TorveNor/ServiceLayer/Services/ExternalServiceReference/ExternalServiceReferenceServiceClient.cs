/*
 * Client proxy for IExternalServiceReferenceService: it passes the WSDL address, the binding and
 * the service name through the ServiceClient base's Call and returns the endpoints found.
 */
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ExternalServiceReference
{
    public class ExternalServiceReferenceServiceClient : ServiceClient<IExternalServiceReferenceService>
    {
        public ImportedEndpointDefinition[] GetAllEndpointsForWsdlUrl(AbstractUserContext userContext, string wsdlUrl, BasicHttpServiceBindingDefinition binding, string serviceName) { return Call(s => s.GetAllEndpointsForWsdlUrl(userContext, wsdlUrl, binding, serviceName)); }
    }
}
