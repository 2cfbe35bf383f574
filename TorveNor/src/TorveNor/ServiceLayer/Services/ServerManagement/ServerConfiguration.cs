/*
 * Carries server settings to the portal as plain DataContract properties with no logic of their
 * own; only members marked DataMember are serialized, and by name, so renaming one here without
 * the same change in the client's copy makes that value arrive as its default.
 */
using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.ServerManagement
{
    /// <summary>
    /// What the server tells the web portal about itself; ZalvoVia.Security holds the client's copy.
    /// </summary>
    [DataContract]
    public class ServerConfiguration
    {
        /// <summary>
        /// Any flag the server leaves unset is sent as false, the default of bool.
        /// </summary>
        [DataMember] public bool IsMultiInstances { get; set; }
        [DataMember] public bool CanRegisterUser { get; set; }
        /// <summary>
        /// A port left unset is sent as 0.
        /// </summary>
        [DataMember] public int HttpEndpointPort { get; set; }
        [DataMember] public int HttpsEndpointPort { get; set; }
        [DataMember] public bool ShowRememberMe { get; set; }
        [DataMember] public string Title { get; set; }
        [DataMember] public bool AutoSignIn { get; set; }
        [DataMember] public bool UseClientFastCall { get; set; }
        [DataMember] public bool UseGPUAcceleration { get; set; }
        [DataMember] public string ContactUsURL { get; set; }
        [DataMember] public string HelpURL { get; set; }
        [DataMember] public string NewsFeed { get; set; }
        [DataMember] public bool ShowUnhandledExceptionDialog { get; set; }
        [DataMember] public string ServerName { get; set; }
        [DataMember] public double ClientStorageQuota { get; set; }
        [DataMember] public string DefaultAdministratorEmailAddress { get; set; }
        [DataMember] public bool IsUsingDefaultCredentials { get; set; }
        [DataMember] public string VirtualDirectory { get; set; }
        [DataMember] public string ProductTitle { get; set; }
        [DataMember] public bool EnableGuestAccount { get; set; }
        [DataMember] public bool HideForgotPassword { get; set; }
        /// <summary>
        /// It has no initializer, so it is null, not an empty array, until set.
        /// </summary>
        [DataMember] public string[] InstanceNames { get; set; }
        [DataMember] public string DefaultInstanceName { get; set; }
    }
}
