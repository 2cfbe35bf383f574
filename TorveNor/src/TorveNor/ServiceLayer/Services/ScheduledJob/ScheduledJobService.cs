using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ScheduledJob
{
    /// <summary>The scheduled jobs, kept through the ORM (table job_schedule).</summary>
    [AutoRegisterService("ScheduledJobService", typeof(IScheduledJobService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class ScheduledJobService : IScheduledJobService
    {
        public static readonly ScheduledJobService Instance = new ScheduledJobService();

        /// <summary>The job with the id; null when there is none. The context is not checked: the boot asks (as the system
        /// user) before any account exists.</summary>
        public JobSchedule GetByID(AbstractUserContext userContext, string id)
        {
            return new ORM<JobSchedule>().Fetch(id);
        }
    }
}
