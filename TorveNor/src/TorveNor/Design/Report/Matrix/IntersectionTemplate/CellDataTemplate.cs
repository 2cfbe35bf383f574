using System.Runtime.Serialization;

namespace TorveNor.Design.Report.Matrix.IntersectionTemplate
{
    /// <summary>An item drawn in a table template's cell, with its own style (null: the default).</summary>
    [DataContract]
    [KnownType(typeof(CellTextTemplate))]
    [KnownType(typeof(CellFieldTemplate))]
    [KnownType(typeof(CellImageTemplate))]
    public abstract class CellDataTemplate
    {
        [DataMember] public CellTemplateStyle Style { get; set; }
    }
}
