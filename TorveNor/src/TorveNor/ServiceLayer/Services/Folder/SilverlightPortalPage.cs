using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Folder
{
    /// <summary>A folder's page designed as a stored page configuration.</summary>
    [DataContract]
    public class SilverlightPortalPage : ViewPageData
    {
        [DataMember] public string ConfigurationStorageID { get; set; }
        [DataMember] public int Order { get; set; }
        /// <summary>The device type the page is for ("Any", "Mobile"...); empty: every device.</summary>
        [DataMember] public string DeviceType { get; set; }
    }
}
