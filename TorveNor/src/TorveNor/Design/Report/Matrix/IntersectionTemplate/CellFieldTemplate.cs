using System.Runtime.Serialization;

namespace TorveNor.Design.Report.Matrix.IntersectionTemplate
{
    /// <summary>A field's value as text: formatted by StringFormat, NullString when it has none.</summary>
    [DataContract]
    public class CellFieldTemplate : CellFieldDataTemplate
    {
        [DataMember] public string StringFormat { get; set; }
        [DataMember] public string NullString { get; set; }
    }
}
