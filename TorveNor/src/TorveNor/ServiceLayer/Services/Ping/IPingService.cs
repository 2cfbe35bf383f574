using System.ServiceModel;

namespace TorveNor.ServiceLayer.Services.Ping
{
    /// <summary>Lets a client see that the server answers.</summary>
    [ServiceContract]
    public interface IPingService
    {
        [OperationContract]
        bool Ping();
    }
}
