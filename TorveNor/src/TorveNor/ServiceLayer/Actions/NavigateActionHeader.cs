using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Actions
{
    /// <summary>An action that opens a folder (FolderId).</summary>
    [DataContract]
    public class NavigateActionHeader : ActionHeader
    {
        [DataMember] public string FolderId { get; set; }
    }
}
