using System.Runtime.Serialization;

namespace TorveNor.Design.Report.Matrix.IntersectionTemplate
{
    /// <summary>The layout grid a report's cells view is drawn in.</summary>
    [DataContract]
    public class TableTemplate
    {
    }
}
