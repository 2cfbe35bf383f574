using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ScheduledJob
{
    /// <summary>The scheduled jobs, kept through the ORM (table job_schedule).</summary>
    [AutoRegisterService("ScheduledJobService", typeof(IScheduledJobService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class ScheduledJobService : IScheduledJobService
    {
        public static readonly ScheduledJobService Instance = new ScheduledJobService();

        /// <summary>The job with the id; null when there is none.</summary>
        [RegisterUser]
        public JobSchedule GetByID(AbstractUserContext userContext, string id)
        {
            AccountService.Instance.CheckUserContext(userContext);
            return new ORM<JobSchedule>().Fetch(id);
        }
    }
}
