/*
 * Declares the WCF contract of account operations. Apart from the parameter itself, every
 * operation takes the caller's context and resolves it to an account before it acts.
 */
using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Accounts
{
    [ServiceContract]
    public interface IAccountService
    {
        [OperationContract] void CheckUserContext(AbstractUserContext userContext);
        /// <summary>
        /// Both login operations return a SessionUserContext whose SessionValue later identifies
        /// the caller.
        /// </summary>
        [OperationContract] SessionUserContext LoginUser(AbstractUserContext userContext);
        [OperationContract] SessionUserContext LoginUserWithIP(AbstractUserContext userContext, string ipAddress);
        [OperationContract] Account GetCurrentAccount(AbstractUserContext userContext);
        [OperationContract] string GetCurrentAccountID(AbstractUserContext userContext);
        /// <summary>
        /// The returned id is a session value that a SecuredUserContext can carry as its key.
        /// </summary>
        [OperationContract] string GetAuthenticationId(AbstractUserContext userContext);
        [OperationContract] EntityIdentifier[] GetAccountIdsICanImpersonate(AbstractUserContext userContext);
        [OperationContract] void SetCurrentAccountCulture(AbstractUserContext userContext, string cultureName);
        [OperationContract] Account GetByID(AbstractUserContext userContext, string accountId);
        [OperationContract] Account GetByEmail(AbstractUserContext userContext, string emailAddress);
        /// <summary>
        /// Null id lists mean no restriction, and maxResults caps the number of results.
        /// </summary>
        [OperationContract] AccountSearchReturn SearchAccounts(AbstractUserContext userContext, string criteria, string[] accountIds, string[] excludedAccountIds, int maxResults);
    }
}
