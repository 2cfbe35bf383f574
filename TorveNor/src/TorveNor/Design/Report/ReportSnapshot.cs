using TorveNor.Data.ORMapper;

namespace TorveNor.Design.Report
{
    /// <summary>The rows of a report view kept under a name: its entities as they were, written by the ObjectGraphSerializer.</summary>
    [ORMEntity("report_snapshot")]
    public class ReportSnapshot : BaseORMEntity
    {
        [ORMPrimaryKeyField]
        public string Id { get; set; }

        [ORMField]
        public string ReportId { get; set; }

        [ORMField]
        public string SnapshotName { get; set; }

        [ORMField]
        public byte[] Data { get; set; }
    }
}
