/*
 * Resolves every kind of user context to a stored account and opens login sessions. It also serves
 * account lookups, reading the account, account_session and account_impersonation tables through
 * the ORM. All public operations that take a context pass it through GetAccount first, directly or
 * via CheckUserContext, which throws when the context can't be resolved, so a bad context stops
 * the call before it reads or writes any account data. LoginUserWithIP stores a session keyed by a
 * new GUID. A later SessionUserContext or SecuredUserContext carrying that value resolves back to
 * the session's account.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Accounts
{
    /// <summary>
    /// The accounts of the instance and their logins, kept through the ORM (tables account, account_session).
    /// </summary>
    [AutoRegisterService("AccountService", typeof(IAccountService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class AccountService : IAccountService
    {
        /// <summary>
        /// The shared instance that other services call directly to check contexts and read the
        /// current account.
        /// </summary>
        public static readonly AccountService Instance = new AccountService();

        private readonly ORM<Account> accounts = new ORM<Account>();
        private readonly ORM<AccountSession> sessions = new ORM<AccountSession>();

        /// <summary>True while the settings still name the administrator account a new installation is created with.</summary>
        public bool IsInstanceUsingDefaultSettings()
        {
            // Compares the configured default account e-mail with the DEFAULT_ACCOUNT_EMAIL
            // constant.
            return Settings.GetSettings().DefaultAccountEmailAddress == Settings.DEFAULT_ACCOUNT_EMAIL;
        }

        /// <summary>
        /// Hashes the UTF-8 bytes with SHA-256 and returns them as Base64, which is 44 characters
        /// for the 32-byte digest. A null password hashes the same as "". The result is
        /// deterministic, so GetAccount can compare it with the PasswordHash that EnsureAccount
        /// stored.
        /// </summary>
        public static string HashPassword(string password)
        {
            using (SHA256 sha = SHA256.Create())
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(password ?? "")));
        }

        /// <summary>The account the context stands for; throws when there is none or the password is wrong.</summary>
        private Account GetAccount(AbstractUserContext userContext)
        {
            // Both context kinds carry a session id, as SessionValue or SecuredKey.
            // GetAuthenticationId hands out a session value for use as a secured key.
            if (userContext is SessionUserContext || userContext is SecuredUserContext)
            {
                AccountSession session = sessions.Fetch(userContext is SessionUserContext ? ((SessionUserContext)userContext).SessionValue : ((SecuredUserContext)userContext).SecuredKey);
                if (session == null) throw new Exception("invalid session");
                return accounts.Fetch(session.AccountId);
            }
            if (userContext is PasswordCredentialsUserContext)
            {
                PasswordCredentialsUserContext credentials = (PasswordCredentialsUserContext)userContext;
                // UserID is first looked up as an account id and then as an e-mail address. Of the
                // e-mail matches, the first one wins.
                Account account = accounts.Fetch(credentials.UserID) ?? accounts.Fetch(new WhereCondition[] {
                    new FieldWhereCondition("email_address", QueryMatchType.Equals, credentials.UserID) }, false, true).FirstOrDefault();
                if (account == null) throw new Exception("no account was found with userid " + credentials.UserID);
                // Compares hashes, not passwords, so both sides must come from HashPassword.
                if (account.PasswordHash != HashPassword(credentials.Password)) throw new Exception("invalid password for " + credentials.UserID);
                return account;
            }
            if (userContext is ImpersonateUserContext)
            {
                // Resolves the real user's context only so that it throws when that context is
                // invalid; the result is discarded. The account returned is the one named by
                // Identifier.
                GetAccount(((ImpersonateUserContext)userContext).RealUserContext);
                return FetchAccount(((ImpersonateUserContext)userContext).Identifier);
            }
            // Any other context type is treated as naming its account by UserName. A null context
            // gives a null id, so FetchAccount throws.
            return FetchAccount(userContext == null ? null : userContext.UserName);
        }

        private Account FetchAccount(string accountId)
        {
            // A null id skips the fetch and goes straight to the exception.
            Account account = accountId == null ? null : accounts.Fetch(accountId);
            if (account == null) throw new Exception("no account was found with userid " + accountId);
            return account;
        }

        [RegisterUser]
        public void CheckUserContext(AbstractUserContext userContext)
        {
            GetAccount(userContext);
        }

        public SessionUserContext LoginUser(AbstractUserContext userContext)
        {
            return LoginUserWithIP(userContext, null);
        }

        /// <summary>
        /// Each call adds a new session row, and earlier sessions of the account stay stored.
        /// LoginUser passes a null ipAddress.
        /// </summary>
        public SessionUserContext LoginUserWithIP(AbstractUserContext userContext, string ipAddress)
        {
            Account account = GetAccount(userContext);
            AccountSession session = new AccountSession() { SessionId = Guid.NewGuid().ToString(), AccountId = account.AccountID, IpAddress = ipAddress, CreatedOnDate = DateTime.Now };
            sessions.Store(session);
            return new SessionUserContext() { SessionValue = session.SessionId };
        }

        [RegisterUser]
        public Account GetCurrentAccount(AbstractUserContext userContext)
        {
            return GetAccount(userContext);
        }

        [RegisterUser]
        public string GetCurrentAccountID(AbstractUserContext userContext)
        {
            return GetAccount(userContext).AccountID;
        }

        /// <summary>The key a SecuredUserContext logs in with: an open session of the account.</summary>
        [RegisterUser]
        public string GetAuthenticationId(AbstractUserContext userContext)
        {
            // Opens a new session on every call, so each authentication id is a distinct session.
            return LoginUser(userContext).SessionValue;
        }

        /// <summary>The accounts the user may act as.</summary>
        [RegisterUser]
        public EntityIdentifier[] GetAccountIdsICanImpersonate(AbstractUserContext userContext)
        {
            string accountId = GetAccount(userContext).AccountID;
            // Reads the impersonation rows of the caller's account and fetches each target
            // account. Targets that no longer exist are dropped, and each remaining one is named
            // by its e-mail address.
            return new ORM<AccountImpersonation>().Fetch(new WhereCondition[] { new FieldWhereCondition("account_id", QueryMatchType.Equals, accountId) }, false, true)
                .Select(i => accounts.Fetch(i.ImpersonatedAccountId)).Where(a => a != null)
                .Select(a => new EntityIdentifier() { Id = a.AccountID, Name = a.EmailAddress }).ToArray();
        }

        [RegisterUser]
        public void SetCurrentAccountCulture(AbstractUserContext userContext, string cultureName)
        {
            Account account = GetAccount(userContext);
            // Stores the culture name as given, with no check of its value.
            account.UserCulture = cultureName;
            accounts.Store(account);
        }

        /// <summary>Makes the account unless it exists (the server's boot steps make the first accounts).</summary>
        public Account EnsureAccount(string accountId, string emailAddress, string password, string homeFolderId)
        {
            // An existing account is returned unchanged, even when the given e-mail, password or
            // home folder differ. No user context is needed.
            Account account = accounts.Fetch(accountId);
            if (account != null) return account;
            account = new Account() { AccountID = accountId, EmailAddress = emailAddress, PasswordHash = HashPassword(password), HomeFolderID = homeFolderId };
            accounts.Store(account);
            return account;
        }

        public Account GetByID(AbstractUserContext userContext, string accountId)
        {
            CheckUserContext(userContext);
            // Returns null for an unknown id once the caller's context has passed the check.
            return accounts.Fetch(accountId);
        }

        public Account GetByEmail(AbstractUserContext userContext, string emailAddress)
        {
            CheckUserContext(userContext);
            return accounts.Fetch(new WhereCondition[] { new FieldWhereCondition("email_address", QueryMatchType.Equals, emailAddress) }, false, true).FirstOrDefault();
        }

        /// <summary>The accounts whose name (e-mail address) holds the criteria, of accountIds only when given, none of excludedAccountIds, at most maxResults by name.</summary>
        public AccountSearchReturn SearchAccounts(AbstractUserContext userContext, string criteria, string[] accountIds, string[] excludedAccountIds, int maxResults)
        {
            CheckUserContext(userContext);
            // The ORM matches e-mail addresses containing the criteria. The id lists are then
            // applied in memory, where null means no restriction. The results are ordered by
            // e-mail address and cut to maxResults, so a maxResults of 0 or less gives an empty
            // array. Each identifier's Name comes from the account's EntityName.
            return new AccountSearchReturn { AccountIdentifiers = accounts.Fetch(new WhereCondition[] { new FieldWhereCondition("email_address", QueryMatchType.Contains, criteria) }, false, true)
                .Where(a => (accountIds == null || accountIds.Contains(a.AccountID)) && (excludedAccountIds == null || !excludedAccountIds.Contains(a.AccountID)))
                .OrderBy(a => a.EmailAddress).Take(maxResults).Select(a => new AccountIdentifier { Name = a.EntityName }).ToArray() };
        }
    }
}
