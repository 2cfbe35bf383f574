/*
 * Flat phone shape for the contact editor. PhoneService copies each field to and from the
 * same-named Phone property and adds OwnerId from the call's referenceId on the way in.
 */
using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Organization
{
    /// <summary>A phone as the contact editor lists and adds it.</summary>
    [DataContract]
    public class PhoneForContactEditor
    {
        [DataMember] public string PhoneId { get; set; }
        [DataMember] public string Number { get; set; }
        [DataMember] public bool IsSMSCapable { get; set; }
        [DataMember] public bool HasExtension { get; set; }
        [DataMember] public string Extension { get; set; }
        [DataMember] public PhoneType PhoneType { get; set; }
    }
}
