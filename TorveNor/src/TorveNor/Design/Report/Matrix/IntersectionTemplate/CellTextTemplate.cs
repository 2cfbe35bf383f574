using System.Runtime.Serialization;

namespace TorveNor.Design.Report.Matrix.IntersectionTemplate
{
    /// <summary>A fixed text in a cell.</summary>
    [DataContract]
    public class CellTextTemplate : CellDataTemplate
    {
        [DataMember] public string Text { get; set; }
    }
}
