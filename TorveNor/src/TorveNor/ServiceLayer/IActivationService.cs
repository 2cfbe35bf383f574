using System.ServiceModel;

namespace TorveNor.ServiceLayer
{
    /// <summary>Hosts a registered service of an instance when it is first asked for.</summary>
    [ServiceContract]
    public interface IActivationService
    {
        [OperationContract] HostStatus HostService(string serviceName);
        [OperationContract] string[] GetHostedServices();
        [OperationContract] string[] GetAllServices();
        [OperationContract] bool IsStarted();
        [OperationContract] void Start();
    }
}
