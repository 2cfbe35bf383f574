using TorveNor.Data.ORMapper;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.DataGraph;
using TorveNor.Design.Report.Matrix.IntersectionTemplate;

namespace TorveNor.Design.Text.Cells
{
    /// <summary>A stored cells merge (table cells_merge): the layout grid its inputs are merged into, written by the ObjectGraphSerializer.</summary>
    [ORMEntity("cells_merge")]
    public class CellsMerge : BaseORMEntity
    {
        [ORMPrimaryKeyField]
        public string CellsMergeId { get; set; }

        [ORMField]
        public byte[] Data { get; set; }

        public TableTemplate Template
        {
            get { return (TableTemplate)ObjectGraphSerializer.Deserialize(Data, ReferenceUpdatePolicy.NeverUpdate); }
            set { Data = ObjectGraphSerializer.Serialize(value); }
        }
    }
}
