using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.ScheduledJob
{
    /// <summary>A scheduled job (table job_schedule), known by its id.</summary>
    [ORMEntity]
    [DataContract]
    public class JobSchedule : AbstractEntity
    {
        [ORMPrimaryKeyField]
        [DataMember]
        public string Id { get; set; }
    }
}
