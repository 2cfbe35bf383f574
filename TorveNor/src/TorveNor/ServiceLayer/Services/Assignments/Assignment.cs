using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Assignments
{
    /// <summary>Work assigned to an account; one shown at start opens when the user enters the portal.</summary>
    [ORMEntity("assignment")]
    [DataContract]
    public class Assignment : BaseORMEntity
    {
        [ORMPrimaryKeyField("assignment_id")]
        [DataMember] public string AssignmentId { get; set; }

        [ORMField("entity_name")]
        [DataMember] public string EntityName { get; set; }

        [ORMField("assigned_account_id")]
        [DataMember] public string AssignedAccountId { get; set; }

        [ORMField("show_at_startup")]
        [DataMember] public bool ShowAtStartup { get; set; }
    }
}
