using System.Runtime.Serialization;

namespace TorveNor.Design.Report.Service.Comunication
{
    /// <summary>
    /// A node of the report picker's tree: a report (ReportId set), a folder (FolderId set) or a named group
    /// ("Default Report", "Current Folder", "Folders") whose Children are its reports and folders.
    /// </summary>
    [DataContract]
    public class ReportForTree
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public string ReportId { get; set; }
        [DataMember] public string FolderId { get; set; }
        [DataMember] public ReportForTree[] Children { get; set; }
        /// <summary>The default report, under the "Default Report" node.</summary>
        [DataMember] public bool IsDefault { get; set; }
        public bool IsReport => !string.IsNullOrEmpty(ReportId);
        public string Id => IsReport ? ReportId : FolderId;
    }
}
