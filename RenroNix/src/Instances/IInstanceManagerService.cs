using System.ServiceModel;
using TorveNor.ServiceLayer;

namespace RenroNix.Instances
{
    # region Documentation

    /// <summary>
    /// The Instance manager is responsible of Instances/Control comunication and management
    /// </summary>
    # endregion

    [ServiceContract]
    public interface IInstanceManagerService
    {
        /// <summary>
        /// One-way, so the caller gets no result or fault and does not wait for the restart to
        /// finish.
        /// </summary>
        [OperationContract(IsOneWay=true)]
        void RestartControlInstance();
    }
}
