using System.ServiceModel;

namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    /// <summary>The services installed on the server.</summary>
    [ServiceContract]
    public interface IServiceInstaller
    {
        [OperationContract]
        InstalledService[] GetAllServices();
    }
}
