using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Actions
{
    /// <summary>An action that navigates to a folder.</summary>
    [DataContract]
    public class NavigateActionHeader : ActionHeader
    {
        [DataMember] public string FolderId { get; set; }
        /// <summary>The navigation's info, pipe-delimited (its third field is "OpenInDialog", "1" or "0").</summary>
        [DataMember] public string Ni { get; set; }
    }
}
