using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Portal
{
    /// <summary>The portal's settings (entity PortalSettings__INSTANCE); only the members read here.</summary>
    [DataContract]
    public class PortalSettings
    {
        [DataMember] public string Title { get; set; } = "Decisions";
        [DataMember] public string ProductTitle { get; set; } = "Decisions";
        [DataMember] public bool CanRegisterUsers { get; set; }
        [DataMember] public bool ShowRememberMe { get; set; } = true;
        [DataMember] public bool EnableGuestAccount { get; set; }
        [DataMember] public bool HideForgotPassword { get; set; }
        [DataMember] public string ContactUsURL { get; set; }
        [DataMember] public string HelpURL { get; set; }
        [DataMember] public string NewsFeed { get; set; }
    }
}
