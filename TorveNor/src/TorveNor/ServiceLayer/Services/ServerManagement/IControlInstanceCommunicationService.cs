using System.ServiceModel;

namespace TorveNor.ServiceLayer.Services.ServerManagement
{
    /// <summary>
    /// What instances tell the control instance.
    /// </summary>
    [ServiceContract]
    public interface IControlInstanceCommunicationService
    {
        [OperationContract(IsOneWay = true)]
        void NotifyUserInstanceStarted(string instanceId);

        [OperationContract(IsOneWay = true)]
        void SetUserInstanceStatus(string instanceId, InstanceStatus status, string message);

        /// <summary>The modules the instance is to have (a hosted instance's).</summary>
        [OperationContract]
        string[] GetModulesForCurrentInstance(string instanceId);

        /// <summary>The e-mail address of the infrastructure administrator (EnsureInfrastructureAdmin).</summary>
        [OperationContract]
        string GetInfrastructureAdminEmail();
    }
}
