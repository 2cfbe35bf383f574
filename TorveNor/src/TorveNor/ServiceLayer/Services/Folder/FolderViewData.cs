using System.Runtime.Serialization;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Services.ContextData;

namespace TorveNor.ServiceLayer.Services.Folder
{
    /// <summary>A folder as the portal shows it: its parents, pages and actions.</summary>
    [DataContract]
    public class FolderViewData
    {
        [DataMember] public string FolderID { get; set; }
        [DataMember] public string FolderName { get; set; }
        [DataMember] public bool ShowInTree { get; set; }
        [DataMember] public ParentFolderData[] Parents { get; set; } = new ParentFolderData[0];
        [DataMember] public ViewPageData[] Pages { get; set; } = new ViewPageData[0];
        [DataMember] public string DefaultPageName { get; set; }
        [DataMember] public ActionHeader[] ActionHeaders { get; set; } = new ActionHeader[0];
        /// <summary>The folder's own data by name (its entity's fields).</summary>
        [DataMember] public DataPair[] FolderData { get; set; } = new DataPair[0];
        [DataMember] public DefaultFolderReport[] DefaultReports { get; set; }
    }
}
