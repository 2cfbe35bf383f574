using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Actions
{
    /// <summary>An action offered on an entity or folder, as the portal lists it.</summary>
    [DataContract]
    [KnownType(typeof(BaseActionType))]
    [KnownType(typeof(NavigateActionHeader))]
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
        /// <summary>Short names of Name and Category.</summary>
        public string Nm { get { return Name; } set { Name = value; } }
        public string Ca { get { return Category; } set { Category = value; } }
        /// <summary>The header's sort order.</summary>
        [DataMember] public int Or { get; set; }
        [DataMember] public ActionDisplayType DisplayType { get; set; }
    }
}
