/*
 * The WCF contract that ExternalServiceReferenceService implements, listing the endpoints a WSDL
 * address declares for the caller's AbstractUserContext.
 */
using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ExternalServiceReference
{
    /// <summary>Outside services known by their WSDL.</summary>
    [ServiceContract]
    public interface IExternalServiceReferenceService
    {
        [OperationContract] ImportedEndpointDefinition[] GetAllEndpointsForWsdlUrl(AbstractUserContext userContext, string wsdlUrl, BasicHttpServiceBindingDefinition binding, string serviceName);
    }
}
