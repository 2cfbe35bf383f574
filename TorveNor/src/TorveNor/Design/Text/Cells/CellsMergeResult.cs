using System.Runtime.Serialization;
using TorveNor.Design.Report.Matrix.IntersectionTemplate;
using TorveNor.ServiceLayer.Services.ContextData;

namespace TorveNor.Design.Text.Cells
{
    /// <summary>A cells merge done: its layout grid and the values merged into it.</summary>
    [DataContract]
    public class CellsMergeResult
    {
        [DataMember] public TableTemplate Template { get; set; }
        [DataMember] public DataPair[] Data { get; set; }
    }
}
