/*
 * Client-side proxy for IAccountService. Each method passes its arguments unchanged to the
 * operation of the same name through the base class's Call and returns that operation's result.
 * Nothing is checked or cached here, so all rules and exceptions come from the service side.
 */
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Accounts
{
    public class AccountServiceClient : ServiceClient<IAccountService>
    {
        public AccountSearchReturn SearchAccounts(AbstractUserContext userContext, string criteria, string[] accountIds, string[] excludedAccountIds, int maxResults) { return Call(s => s.SearchAccounts(userContext, criteria, accountIds, excludedAccountIds, maxResults)); }
        public void CheckUserContext(AbstractUserContext userContext) { Call(s => s.CheckUserContext(userContext)); }
        /// <summary>
        /// LoginUser and LoginUserWithIP each open a new session on the service side.
        /// </summary>
        public SessionUserContext LoginUser(AbstractUserContext userContext) { return Call(s => s.LoginUser(userContext)); }
        public SessionUserContext LoginUserWithIP(AbstractUserContext userContext, string ipAddress) { return Call(s => s.LoginUserWithIP(userContext, ipAddress)); }
        public Account GetCurrentAccount(AbstractUserContext userContext) { return Call(s => s.GetCurrentAccount(userContext)); }
        public string GetCurrentAccountID(AbstractUserContext userContext) { return Call(s => s.GetCurrentAccountID(userContext)); }
        /// <summary>
        /// Each call opens a new session, as GetAuthenticationId does on the service side.
        /// </summary>
        public string GetAuthenticationId(AbstractUserContext userContext) { return Call(s => s.GetAuthenticationId(userContext)); }
        public EntityIdentifier[] GetAccountIdsICanImpersonate(AbstractUserContext userContext) { return Call(s => s.GetAccountIdsICanImpersonate(userContext)); }
        public void SetCurrentAccountCulture(AbstractUserContext userContext, string cultureName) { Call(s => s.SetCurrentAccountCulture(userContext, cultureName)); }
        /// <summary>
        /// Null comes back for an unknown id rather than an exception.
        /// </summary>
        public Account GetByID(AbstractUserContext userContext, string accountId) { return Call(s => s.GetByID(userContext, accountId)); }
        public Account GetByEmail(AbstractUserContext userContext, string emailAddress) { return Call(s => s.GetByEmail(userContext, emailAddress)); }
    }
}
