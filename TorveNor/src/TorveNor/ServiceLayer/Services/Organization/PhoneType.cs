using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Organization
{
    /// <summary>The kind of a phone number (the contact editor parses it from the picked ContactDetailType).</summary>
    [DataContract]
    public enum PhoneType
    {
        [EnumMember] Phone,
        [EnumMember] Pager,
        [EnumMember] Fax
    }
}
