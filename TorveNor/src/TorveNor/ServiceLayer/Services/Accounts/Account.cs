using System;
using System.Linq;
using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.Administration;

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

        /// <summary>An account is named by its email address, unless it was given a name.</summary>
        public string EntityName { get { return entityName ?? EmailAddress; } set { entityName = value; } }
        [ORMField("entity_name")]
        private string entityName;

        [ORMField("entity_description")]
        [DataMember] public string EntityDescription { get; set; }

        [ORMField("entity_folder_id")]
        [DataMember] public string EntityFolderID { get; set; }

        [ORMField("hidden")]
        [DataMember] public bool Hidden { get; set; }

        [ORMField("user_type")]
        [DataMember] public AccountType UserType { get; set; }

        [ORMField("authentication_type")]
        [DataMember] public UserAuthenticationType AuthenticationType { get; set; }

        [ORMField("never_expires")]
        [DataMember] public bool NeverExpires { get; set; }

        /// <summary>The ids of the groups the account belongs to.</summary>
        [ORMField("group_ids")]
        public string[] GroupIds { get; set; }

        [ORMField("rights")]
        public AbstractModuleRights[] Rights { get; set; }

        /// <summary>The stored groups the account belongs to.</summary>
        public Group[] GetGroupsForCurrentAccount()
        {
            ORM<Group> groups = new ORM<Group>();
            return (GroupIds ?? new string[0]).Select(id => groups.Fetch(id)).Where(g => g != null).ToArray();
        }

        /// <summary>Makes the account a member of these groups (only), and stores it.</summary>
        public void SetGroups(Group[] groups)
        {
            GroupIds = groups.Select(g => g.GroupId).ToArray();
            new ORM<Account>().Store(this);
        }

        /// <summary>The account's rights of that type; null when it holds none. The account's groups hold no rights.</summary>
        public AbstractModuleRights GetUserRights(Type rightsType, bool includeGroups)
        {
            return (Rights ?? new AbstractModuleRights[0]).FirstOrDefault(r => rightsType.IsInstanceOfType(r));
        }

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
