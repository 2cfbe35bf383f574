using System;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Accounts
{
    /// <summary>A login: the session value a SessionUserContext carries, and whose account it is.</summary>
    [ORMEntity("account_session")]
    public class AccountSession : BaseORMEntity
    {
        [ORMPrimaryKeyField("session_id")]
        public string SessionId { get; set; }

        [ORMField("account_id")]
        public string AccountId { get; set; }

        [ORMField("ip_address")]
        public string IpAddress { get; set; }

        [ORMField("created_on_date")]
        public DateTime CreatedOnDate { get; set; }
    }
}
