using System.Runtime.Serialization;

namespace TorveNor.Design
{
    /// <summary>The designers' settings; members come with the designer jobs that read them.</summary>
    [DataContract]
    public class DesignerSettings
    {
        [DataMember] public bool ShowCurrentFolderInPickers { get; set; }
        [DataMember] public bool ShowParentFolderInPickers { get; set; }
    }
}
