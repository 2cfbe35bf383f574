using System.Runtime.Serialization;

namespace TorveNor.Design.Report
{
    /// <summary>An image a report field gives: where it lies and the size it is shown at (0: the template's).</summary>
    [DataContract]
    public class ReportImageData
    {
        [DataMember] public string ImageUrl { get; set; }
        [DataMember] public double Width { get; set; }
        [DataMember] public double Height { get; set; }
    }
}
