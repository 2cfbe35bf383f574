using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Accounts
{
    /// <summary>A account found by a search, by its name.</summary>
    [DataContract]
    public class AccountIdentifier
    {
        [DataMember] public string Name { get; set; }
    }
}
