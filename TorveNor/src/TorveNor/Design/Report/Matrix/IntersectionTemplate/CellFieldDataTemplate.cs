using System.Runtime.Serialization;

namespace TorveNor.Design.Report.Matrix.IntersectionTemplate
{
    /// <summary>A cell item showing the value of a data field (by name).</summary>
    [DataContract]
    public abstract class CellFieldDataTemplate : CellDataTemplate
    {
        [DataMember] public string FieldName { get; set; }
    }
}
