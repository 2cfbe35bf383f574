using System.ServiceModel;

namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    /// <summary>The service host manager: fetcher and installer in one service.</summary>
    [ServiceContract]
    public interface IServiceHostManager : IServiceFetcher, IServiceInstaller
    {
        [OperationContract]
        void Warmup();
    }
}
