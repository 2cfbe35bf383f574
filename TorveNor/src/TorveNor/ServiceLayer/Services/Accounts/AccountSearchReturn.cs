using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Accounts
{
    /// <summary>What a search of the accounts found.</summary>
    [DataContract]
    public class AccountSearchReturn
    {
        [DataMember] public AccountIdentifier[] AccountIdentifiers { get; set; }
    }
}
