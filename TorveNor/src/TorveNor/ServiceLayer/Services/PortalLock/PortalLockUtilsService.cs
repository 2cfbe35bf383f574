/*
 * Answers whether a portal session is locked for the calling user by looking up a lock row keyed
 * by the session id.
 */
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.PortalLock
{
    /// <summary>Whether a user's portal session is locked, kept through the ORM (table portal_lock_entry).</summary>
    [AutoRegisterService("PortalLockUtilsService", typeof(IPortalLockUtilsService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class PortalLockUtilsService : IPortalLockUtilsService
    {
        public static readonly PortalLockUtilsService Instance = new PortalLockUtilsService();

        [RegisterUser]
        public bool IsPortalLocked(AbstractUserContext userContext, string sessionId)
        {
            // The account is resolved from the user context first, so the row is always compared
            // against the caller.
            string accountId = AccountService.Instance.GetCurrentAccountID(userContext);
            PortalLockEntry entry = new ORM<PortalLockEntry>().Fetch(sessionId);
            // No row gives false, and so does a row held by another account.
            return entry != null && entry.AccountId == accountId;
        }
    }
}
