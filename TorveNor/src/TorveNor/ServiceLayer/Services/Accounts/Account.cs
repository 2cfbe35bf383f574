using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Accounts
{
    /// <summary>A user of the instance. The password is kept as its hash (AccountService.HashPassword).</summary>
    [ORMEntity("account")]
    [DataContract]
    public class Account : BaseORMEntity
    {
        [ORMPrimaryKeyField("account_id")]
        [DataMember] public string AccountID { get; set; }

        [ORMField("email_address")]
        [DataMember] public string EmailAddress { get; set; }

        /// <summary>An account is named by its email address.</summary>
        public string EntityName { get { return EmailAddress; } }

        [ORMField("password_hash")]
        public string PasswordHash { get; set; }

        [ORMField("home_folder_id")]
        [DataMember] public string HomeFolderID { get; set; }

        [ORMField("default_folder_id")]
        [DataMember] public string DefaultFolderId { get; set; }

        [ORMField("timezone_name")]
        [DataMember] public string TimezoneName { get; set; }

        /// <summary>The account's time zone; null when it has none.</summary>
        public System.TimeZoneInfo GetUserTimeZone()
        {
            return TimezoneName == null ? null : System.TimeZoneInfo.FindSystemTimeZoneById(TimezoneName);
        }

        [ORMField("user_culture")]
        [DataMember] public string UserCulture { get; set; }

        [ORMField("theme")]
        [DataMember] public string Theme { get; set; }
    }
}
