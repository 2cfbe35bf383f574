using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Organization
{
    /// <summary>The kinds of contact detail the contact editor offers, in its list's order.</summary>
    [DataContract]
    public enum ContactDetailType
    {
        [EnumMember] Phone,
        [EnumMember] Pager,
        [EnumMember] Fax,
        [EnumMember] Email,
        [EnumMember] IMSkype,
        [EnumMember] MSN,
        [EnumMember] GoogleTalk,
        [EnumMember] IMOther,
        [EnumMember] Link
    }
}
