/*
 * Carries one address between the contact editor and AddressService as a data contract. Its
 * Address property holds what the stored entity calls Street, and AddressService copies AddressId
 * onto the entity unchanged.
 */
using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Organization
{
    /// <summary>A address as the contact editor lists and adds it.</summary>
    [DataContract]
    public class AddressForContactEditor
    {
        [DataMember] public string AddressId { get; set; }
        [DataMember] public string Address { get; set; }
        [DataMember] public string City { get; set; }
        [DataMember] public string County { get; set; }
        [DataMember] public string State { get; set; }
        [DataMember] public string Zip { get; set; }
        [DataMember] public string Country { get; set; }
    }
}
