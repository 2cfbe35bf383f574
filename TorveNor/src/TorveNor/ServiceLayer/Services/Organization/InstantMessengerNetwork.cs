using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Organization
{
    /// <summary>The network of a messenger address (the contact editor parses it from the picked ContactDetailType).</summary>
    [DataContract]
    public enum InstantMessengerNetwork
    {
        [EnumMember] IMSkype,
        [EnumMember] MSN,
        [EnumMember] GoogleTalk,
        [EnumMember] IMOther
    }
}
