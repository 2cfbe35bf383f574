/*
 * Contract for fetching a job schedule by id for a user context.
 */
using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ScheduledJob
{
    [ServiceContract]
    public interface IScheduledJobService
    {
        [OperationContract] JobSchedule GetByID(AbstractUserContext userContext, string id);
    }
}
