using System.ServiceModel;

namespace TorveNor.ServiceLayer.Services.CodeBucket
{
    /// <summary>
    /// The client side of the host instance's communication service (hosted by the server).
    /// </summary>
    [ServiceContract(Name = "IHostInstanceCommunicationService")]
    public interface IHostInstanceCommunicationService
    {
        [OperationContract(IsOneWay = true)]
        void RestartControlInstance();
    }
}
