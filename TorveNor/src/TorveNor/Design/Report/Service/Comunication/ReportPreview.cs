using System.Runtime.Serialization;

namespace TorveNor.Design.Report.Service.Comunication
{
    /// <summary>A report's preview in the designer: the fields calculated inline.</summary>
    [DataContract]
    public class ReportPreview
    {
        [DataMember] public ReportFieldInfo[] InlineFields { get; set; }
    }
}
