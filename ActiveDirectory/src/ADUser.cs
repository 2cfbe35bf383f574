/*
 * Holds one directory user entry as a serializable data contract. The constructor that takes a
 * SearchResult runs the ADEntity base constructor first, then copies a fixed set of LDAP
 * attributes into string properties. It reads each attribute by its lowercase name through
 * ActiveDirectoryMethods.GetPropertyFromSearchResult. Every property carries DataMember, so all of
 * them travel with the serialized object, including any left unset.
 */
using System.DirectoryServices;
using System.Runtime.Serialization;


namespace ActiveDirectory
{
    /// <summary>
    /// The contract name is fixed to ADUser, so the serialized type name stays the same if the CLR
    /// class is renamed or moved.
    /// </summary>
    [DataContract(Name="ADUser")]
    public class ADUser : ADEntity
    {

        #region Thank You Telephone Search

        /// <summary>
        /// The SearchResult constructor does not set TelephoneNumber, Email or UID, so callers must
        /// fill them separately.
        /// </summary>
        [DataMember]
        public string TelephoneNumber { get; set; }
        [DataMember]
        public string Email { get; set; }
        [DataMember]
        public string UID { get; set; }

        #endregion

        #region All Properties

        /// <summary>
        /// Leaves every property declared in this class null, for callers that populate the object
        /// by hand.
        /// </summary>
        public ADUser()
        {
        }

        /// <summary>
        /// This body runs after the base constructor, so the inherited Name, CN and DN end up with
        /// the values read here rather than any the base may have set.
        /// </summary>
        public ADUser(SearchResult adSearchResult)
            : base(adSearchResult)
        {
            // Name takes the givenname attribute, the user's first name, while the full common
            // name goes into CN.
            Name = ActiveDirectoryMethods.GetPropertyFromSearchResult(adSearchResult, "givenname");
            SAMAccountName = ActiveDirectoryMethods.GetPropertyFromSearchResult(adSearchResult, "samaccountname");
            CN = ActiveDirectoryMethods.GetPropertyFromSearchResult(adSearchResult, "cn");
            // Timestamps such as pwdlastset, whencreated and lastlogon are kept as the helper's
            // text with no conversion to DateTime, so consumers parse them themselves.
            PwdLastSet = ActiveDirectoryMethods.GetPropertyFromSearchResult(adSearchResult, "pwdlastset");
            WhenCreated = ActiveDirectoryMethods.GetPropertyFromSearchResult(adSearchResult, "whencreated");
            BadPwdCount = ActiveDirectoryMethods.GetPropertyFromSearchResult(adSearchResult, "badpwdcount");
            DisplayName = ActiveDirectoryMethods.GetPropertyFromSearchResult(adSearchResult, "displayname");
            LastLogon = ActiveDirectoryMethods.GetPropertyFromSearchResult(adSearchResult, "lastlogon");
            SAMAccountType = ActiveDirectoryMethods.GetPropertyFromSearchResult(adSearchResult, "samaccounttype");
            CountryCode = ActiveDirectoryMethods.GetPropertyFromSearchResult(adSearchResult, "countrycode");
            // Binary attributes such as objectguid and objectsid also land in strings, so their
            // form depends on how GetPropertyFromSearchResult renders a non-string value.
            ObjectGuid = ActiveDirectoryMethods.GetPropertyFromSearchResult(adSearchResult, "objectguid");
            USNChanged = ActiveDirectoryMethods.GetPropertyFromSearchResult(adSearchResult, "usnchanged");
            WhenChanged = ActiveDirectoryMethods.GetPropertyFromSearchResult(adSearchResult, "whenchanged");
            ObjectSID = ActiveDirectoryMethods.GetPropertyFromSearchResult(adSearchResult, "objectsid");
            LogonCount = ActiveDirectoryMethods.GetPropertyFromSearchResult(adSearchResult, "logoncount");
            BadPasswordTime = ActiveDirectoryMethods.GetPropertyFromSearchResult(adSearchResult, "badpasswordtime");
            AccountExpires = ActiveDirectoryMethods.GetPropertyFromSearchResult(adSearchResult, "accountexpires");
            PrimaryGroupId = ActiveDirectoryMethods.GetPropertyFromSearchResult(adSearchResult, "primarygroupid");
            ObjectCategory = ActiveDirectoryMethods.GetPropertyFromSearchResult(adSearchResult, "objectcategory");
            UserPrincipalName = ActiveDirectoryMethods.GetPropertyFromSearchResult(adSearchResult, "userprincipalname");
            UserAccountControl = ActiveDirectoryMethods.GetPropertyFromSearchResult(adSearchResult, "useraccountcontrol");
            DN = ActiveDirectoryMethods.GetPropertyFromSearchResult(adSearchResult, "distinguishedname");
            // objectclass is multi-valued in LDAP but is read into one string, so how several
            // values appear depends on that helper.
            ObjectClass = ActiveDirectoryMethods.GetPropertyFromSearchResult(adSearchResult, "objectclass");
            USNCreated = ActiveDirectoryMethods.GetPropertyFromSearchResult(adSearchResult, "usncreated");
            ADSPath = ActiveDirectoryMethods.GetPropertyFromSearchResult(adSearchResult, "adspath");
            LastLogoff = ActiveDirectoryMethods.GetPropertyFromSearchResult(adSearchResult, "lastlogoff");
            InstanceType = ActiveDirectoryMethods.GetPropertyFromSearchResult(adSearchResult, "instancetype");
            CodePage = ActiveDirectoryMethods.GetPropertyFromSearchResult(adSearchResult, "codepage");
        }

        /// <summary>
        /// Each property below mirrors an assignment in the SearchResult constructor; a property
        /// added without a matching assignment stays null after a search.
        /// </summary>
        [DataMember]
        public string SAMAccountName { get; set; }
        [DataMember]
        public string PwdLastSet { get; set; }
        [DataMember]
        public string WhenCreated { get; set; }
        [DataMember]
        public string BadPwdCount { get; set; }
        [DataMember]
        public string DisplayName { get; set; }
        [DataMember]
        public string LastLogon { get; set; }
        [DataMember]
        public string SAMAccountType { get; set; }
        [DataMember]
        public string CountryCode { get; set; }
        [DataMember]
        public string ObjectGuid { get; set; }
        [DataMember]
        public string USNChanged { get; set; }
        [DataMember]
        public string WhenChanged { get; set; }
        [DataMember]
        public string ObjectSID { get; set; }
        [DataMember]
        public string LogonCount { get; set; }
        [DataMember]
        public string BadPasswordTime { get; set; }
        [DataMember]
        public string AccountExpires { get; set; }       
        [DataMember]
        public string PrimaryGroupId { get; set; }
        [DataMember]
        public string ObjectCategory { get; set; }
        [DataMember]
        public string UserPrincipalName { get; set; }
        [DataMember]
        public string UserAccountControl { get; set; }
        [DataMember]
        public string ObjectClass { get; set; }
        [DataMember]
        public string USNCreated { get; set; }
        [DataMember]
        public string ADSPath { get; set; }
        [DataMember]
        public string LastLogoff { get; set; }
        [DataMember]
        public string InstanceType { get; set; }
        [DataMember]
        public string CodePage { get; set; }
      
        #endregion
    }
}
