using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Portal
{
    /// <summary>The server's settings a portal user may read.</summary>
    [DataContract]
    public class DecisionsSettingInfo
    {
        [DataMember] public bool UseTimeZoneTranslation { get; set; }
    }
}
