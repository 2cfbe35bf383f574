using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Portal
{
    /// <summary>A folder's page the portal opens in a popup at start.</summary>
    [DataContract]
    public class PopUpFolderPage
    {
        [DataMember] public string FolderID { get; set; }
        [DataMember] public string PageName { get; set; }
    }
}
