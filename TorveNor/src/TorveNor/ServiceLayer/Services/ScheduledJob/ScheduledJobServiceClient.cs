/*
 * Client proxy that forwards a job-schedule lookup by id to the remote service.
 */
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ScheduledJob
{
    public class ScheduledJobServiceClient : ServiceClient<IScheduledJobService>
    {
        public JobSchedule GetByID(AbstractUserContext userContext, string id) { return Call(s => s.GetByID(userContext, id)); }
    }
}
