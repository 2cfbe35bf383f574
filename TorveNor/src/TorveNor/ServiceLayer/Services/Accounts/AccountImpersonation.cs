using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Accounts
{
    /// <summary>An account allowed to act as another one (table account_impersonation).</summary>
    [ORMEntity("account_impersonation")]
    public class AccountImpersonation : BaseORMEntity
    {
        [ORMPrimaryKeyField("id")]
        public string Id { get; set; }
        [ORMField("account_id")]
        public string AccountId { get; set; }
        [ORMField("impersonated_account_id")]
        public string ImpersonatedAccountId { get; set; }
    }
}
