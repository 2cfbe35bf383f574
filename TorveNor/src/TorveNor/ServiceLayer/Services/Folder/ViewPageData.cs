using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Folder
{
    /// <summary>A page a folder is viewed with, and the display types it is for.</summary>
    [DataContract]
    [KnownType(typeof(SilverlightPortalPage))]
    public class ViewPageData
    {
        [DataMember] public string ViewPageName { get; set; }
        [DataMember] public DisplayType[] DisplayType { get; set; } = new DisplayType[0];
        [DataMember] public bool IsDefault { get; set; }
        /// <summary>The form element the page is for (its component name).</summary>
        [DataMember] public string ElementId { get; set; }
    }
}
