using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.ConfigurationStorage
{
    /// <summary>A user's own copy of a page, by the configuration id of the page it was made from.</summary>
    [DataContract]
    public class UserCustomPageInfo
    {
        [DataMember] public string OriginalElementConfigurationId { get; set; }
    }
}
