using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Organization
{
    /// <summary>A e-mail address as the contact editor lists and adds it.</summary>
    [DataContract]
    public class EmailForContactEditor
    {
        [DataMember] public string EmailId { get; set; }
        [DataMember] public string EmailAddress { get; set; }
    }
}
