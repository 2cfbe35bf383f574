using System;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.PortalLock
{
    /// <summary>A portal session locked for its account (table portal_lock_entry) until the user logs in again.</summary>
    [ORMEntity("portal_lock_entry")]
    public class PortalLockEntry : BaseORMEntity
    {
        [ORMPrimaryKeyField("session_id")]
        public string SessionId { get; set; }
        [ORMField("account_id")]
        public string AccountId { get; set; }
        [ORMField("locked_on")]
        public DateTime LockedOn { get; set; }
    }
}
