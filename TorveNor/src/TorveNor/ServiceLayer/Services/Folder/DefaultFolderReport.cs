using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Folder
{
    /// <summary>A report a folder shows by default; the lowest Order comes first.</summary>
    [DataContract]
    public class DefaultFolderReport
    {
        [DataMember] public string ReportId { get; set; }
        [DataMember] public int Order { get; set; }
    }
}
