using TorveNor.Data.ORMapper;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.DataGraph;

namespace TorveNor.Design.Report
{
    /// <summary>A report as stored: its name, folder, owner (empty when shared) and its definition written by the ObjectGraphSerializer.</summary>
    [ORMEntity("report")]
    public class StoredReport : BaseORMEntity
    {
        [ORMPrimaryKeyField]
        public string ReportId { get; set; }

        [ORMField]
        public string ReportName { get; set; }

        [ORMField]
        public string FolderId { get; set; }

        [ORMField]
        public string Owner { get; set; }

        [ORMField]
        public byte[] Data { get; set; }

        public ReportDefinition Definition
        {
            get { return (ReportDefinition)ObjectGraphSerializer.Deserialize(Data, ReferenceUpdatePolicy.NeverUpdate); }
            set { Data = ObjectGraphSerializer.Serialize(value); }
        }
    }
}
