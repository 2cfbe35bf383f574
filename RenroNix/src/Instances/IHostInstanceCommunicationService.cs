/*
 * One-way WCF contract through which a host is told to restart its control instance, or is
 * notified that it started or must restart.
 */
using TorveNor.ServiceLayer;
using System.ServiceModel;
using System.ServiceModel.Description;
using TorveNor.ServiceLayer.Utilities;

namespace RenroNix.Instances
{
    [ServiceContract()]
    public interface IHostInstanceCommunicationService
    {
        [OperationContract(IsOneWay = true)]
        void RestartControlInstance();

        [OperationContract(IsOneWay = true)]
        void NotifyControlInstanceStarted();

        [OperationContract(IsOneWay = true)]
        void NotifyToRestartControlInstance();
    }
}
