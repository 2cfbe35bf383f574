using System.Runtime.Serialization;

namespace TorveNor.Design.Report.Matrix.IntersectionTemplate
{
    /// <summary>A field's image, at the size the value gives or else these defaults.</summary>
    [DataContract]
    public class CellImageTemplate : CellFieldDataTemplate
    {
        [DataMember] public double DefaultWidth { get; set; }
        [DataMember] public double DefaultHeight { get; set; }
    }
}
