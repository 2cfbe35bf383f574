using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Organization
{
    /// <summary>A messenger address as the contact editor lists and adds it.</summary>
    [DataContract]
    public class InstantMessengerForContactEditor
    {
        [DataMember] public string InstantMessengerId { get; set; }
        [DataMember] public string InstantMessengerUserName { get; set; }
        [DataMember] public InstantMessengerNetwork InstantMessengerType { get; set; }
    }
}
