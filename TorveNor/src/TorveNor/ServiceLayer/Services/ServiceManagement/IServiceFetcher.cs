using System.ServiceModel;

namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    /// <summary>
    /// Tells a client where the server's services listen.
    /// </summary>
    [ServiceContract]
    public interface IServiceFetcher
    {
        [OperationContract]
        string GetServiceUrl(string ServiceContractName, string host, BindingType bindingType);
    }
}
