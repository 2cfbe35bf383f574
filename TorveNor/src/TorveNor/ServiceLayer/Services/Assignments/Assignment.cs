using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Assignments
{
    /// <summary>
    /// A form step of a running flow given to accounts to fill (AllAssignments: their email addresses,
    /// comma-separated); kept through the ORM. State is Assigned until the form is submitted.
    /// </summary>
    [ORMEntity]
    [DataContract]
    public class Assignment : BaseORMEntity
    {
        public const string ASSIGNED = "Assigned", COMPLETED = "Completed";

        [ORMPrimaryKeyField]
        [DataMember]
        public string AssignmentId { get; set; }

        [ORMField]
        [DataMember]
        public string EntityName { get; set; }

        [ORMField]
        [DataMember]
        public string AllAssignments { get; set; }

        [ORMField]
        [DataMember]
        public string State { get; set; }

        [ORMField]
        [DataMember]
        public string LockedBy { get; set; }

        [ORMField]
        [DataMember]
        public string FlowTrackingId { get; set; }

        [ORMField]
        [DataMember]
        public string StepTrackingId { get; set; }

        [ORMField]
        [DataMember]
        public string FormId { get; set; }

        [ORMField("assigned_account_id")]
        [DataMember] public string AssignedAccountId { get; set; }

        [ORMField("show_at_startup")]
        [DataMember] public bool ShowAtStartup { get; set; }
    }
}
