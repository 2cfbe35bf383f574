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

        /// <summary>Opens when an assigned user enters the portal.</summary>
        [ORMField]
        [DataMember]
        public bool ShowAtStartup { get; set; }

        /// <summary>The folder the assignment is filed in.</summary>
        [ORMField]
        [DataMember]
        public string EntityFolderID { get; set; }

        [ORMField]
        [DataMember]
        public string EntityDescription { get; set; }

        [ORMField]
        [DataMember]
        public string CreatedBy { get; set; }

        [ORMField]
        [DataMember]
        public System.DateTime CreatedOnDate { get; set; }

        /// <summary>When the assignment is due.</summary>
        [ORMField]
        [DataMember]
        public System.DateTime? LateDate { get; set; }

        [ORMField]
        [DataMember]
        public bool Hidden { get; set; }
    }
}
