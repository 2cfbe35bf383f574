using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Actions
{
    /// <summary>An action offered on an entity or folder, as the portal lists it.</summary>
    [DataContract]
    [KnownType(typeof(BaseActionType))]
    public class ActionHeader
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public string Category { get; set; }
        [DataMember] public string ActionUniqueName { get; set; }
        [DataMember] public bool IsCreateElementAction { get; set; }
        [DataMember] public bool IsViewElementPreviewAction { get; set; }
        /// <summary>The header's text (its tooltip).</summary>
        [DataMember] public string HT { get; set; }
        [DataMember] public string[] Categories { get; set; }
        [DataMember] public bool IsDefaultGridAction { get; set; }
    }
}
