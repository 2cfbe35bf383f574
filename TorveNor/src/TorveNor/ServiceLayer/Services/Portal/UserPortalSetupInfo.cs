using System.Runtime.Serialization;
using TorveNor.ServiceLayer.Services.Accounts;

namespace TorveNor.ServiceLayer.Services.Portal
{
    /// <summary>What the portal's shell needs to know of the user.</summary>
    [DataContract]
    public class UserPortalSetupInfo
    {
        [DataMember] public Account UserAccount { get; set; }
        [DataMember] public EntityIdentifier[] AccountsCanImpersonate { get; set; }
        [DataMember] public bool UseTimeZoneTranslation { get; set; }
    }
}
