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
        /// <summary>The clients that run it: H the HTML portal, M the mobile portal.</summary>
        [DataMember] public string HT { get; set; }
        [DataMember] public string[] Categories { get; set; }
        [DataMember] public bool IsDefaultGridAction { get; set; }
        /// <summary>Short names of Name and Category.</summary>
        public string Nm { get { return Name; } set { Name = value; } }
        public string Ca { get { return Category; } set { Category = value; } }
        /// <summary>The header's sort order.</summary>
        [DataMember] public int Or { get; set; }
        [DataMember] public ActionDisplayType DisplayType { get; set; }
        /// <summary>The categories it appears on (Categories) and its category's name (Category).</summary>
        public string[] AppearsOnCategories { get { return Categories; } set { Categories = value; } }
        public string CategoryName { get { return Category; } set { Category = value; } }
        [DataMember] public bool IsShownInPreview { get; set; }
        [DataMember] public bool ShowDescriptiononReport { get; set; }
        [DataMember] public bool AllowManualExecution { get; set; }
        /// <summary>How it runs on several selected entities at once (NotGroupAction: it doesn't).</summary>
        [DataMember] public GroupActionStrategyType GroupActionStrategyType { get; set; }
        /// <summary>It opens a folder; Navigatable: the folder can be navigated to.</summary>
        [DataMember] public bool IsFolder { get; set; }
        [DataMember] public bool Navigatable { get; set; }
        /// <summary>Its label in a menu of group actions.</summary>
        [DataMember] public string ActionGroupName { get; set; }
    }
}
