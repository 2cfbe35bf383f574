/*
 * Reuses an account's stored AccountSession or creates one on first request. It also keeps an
 * in-memory set of session ids whose dates are not translated to the user's time zone. The one
 * instance from GetInstance shares that set between callers, so the set is guarded by a lock, and
 * Logout clears a session from both places.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.Accounts;

namespace TorveNor.ServiceLayer.Services.Session
{
    /// <summary>The sessions of the accounts (<see cref="AccountSession"/>), through the ORM.</summary>
    public class SessionService
    {
        private static readonly SessionService instance = new SessionService();
        private readonly ORM<AccountSession> sessions = new ORM<AccountSession>();
        /// <summary>
        /// Held in memory only, so these marks are lost when the process restarts.
        /// </summary>
        private readonly HashSet<string> noTimeTranslateSessions = new HashSet<string>();

        public static SessionService GetInstance()
        {
            return instance;
        }

        /// <summary>The account's session, made when it has none.</summary>
        public string GetOrCreateSessionForAccount(string accountId)
        {
            // Reuses the first stored session found for the account. Only when none exists is a
            // new GUID-keyed session stored, with CreatedOnDate taken in local time.
            AccountSession session = sessions.Fetch(new WhereCondition[] { new FieldWhereCondition("account_id", QueryMatchType.Equals, accountId) }, false, true).FirstOrDefault();
            if (session == null)
            {
                session = new AccountSession() { SessionId = Guid.NewGuid().ToString(), AccountId = accountId, CreatedOnDate = DateTime.Now };
                sessions.Store(session);
            }
            return session.SessionId;
        }

        /// <summary>The session's dates are not translated into its user's time zone.</summary>
        public void MarkSessionAsNoTimeTranslate(string sessionId)
        {
            lock (noTimeTranslateSessions) noTimeTranslateSessions.Add(sessionId);
        }

        public void Logout(string sessionId)
        {
            lock (noTimeTranslateSessions) noTimeTranslateSessions.Remove(sessionId);
            AccountSession session = sessions.Fetch(sessionId);
            if (session != null) sessions.Delete(session);
        }
    }
}
