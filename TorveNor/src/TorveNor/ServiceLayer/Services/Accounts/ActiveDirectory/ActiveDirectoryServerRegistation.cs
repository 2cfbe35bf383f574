using System;
using System.DirectoryServices;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Accounts.ActiveDirectory
{
    /// <summary>
    /// A directory server whose accounts the platform uses: reached over LDAP at Server, under
    /// BaseDN, bound as the elevated user.
    /// </summary>
    [DataContract]
    [ORMEntity]
    public class ActiveDirectoryServerRegistation
    {
        [DataMember]
        [ORMPrimaryKeyField]
        public string Id { get; set; }
        [DataMember]
        [ORMField]
        public string Server { get; set; }
        [DataMember]
        [ORMField]
        public string BaseDN { get; set; }
        [DataMember]
        [ORMField]
        public string DomainName { get; set; }
        [DataMember]
        [ORMField]
        public string DomainLoginPrefix { get; set; }
        [DataMember]
        [ORMField]
        public string DefaultEmailDomain { get; set; }
        [DataMember]
        [ORMField]
        public string ElevatedUserName { get; set; }
        [DataMember]
        [ORMField]
        public string ElevatedUserPassword { get; set; }
        [DataMember]
        [ORMField]
        public string ActiveDirectorySettingsId { get; set; }
        [DataMember]
        [ORMField]
        public bool AutoCreateUsersOnInitialLogin { get; set; }
        [DataMember]
        [ORMField]
        public string[] DefaultGroups { get; set; }
        [DataMember]
        [ORMField]
        public LDAPSchema LDAPSchema { get; set; }
        [DataMember]
        [ORMField]
        public int LastGroupUSN { get; set; }
        [DataMember]
        [ORMField]
        public int LastUserUSN { get; set; }
        [DataMember]
        [ORMField]
        public LogonBy LogonBy { get; set; }
        [DataMember]
        [ORMField]
        public string[] SelectedGroups { get; set; }
        [DataMember]
        [ORMField]
        public string[] SelectedOrgUnits { get; set; }
        [DataMember]
        [ORMField]
        public bool SyncOnlyUsers { get; set; }
        [DataMember]
        [ORMField]
        public ActiveDirectorySyncOption SyncOption { get; set; }
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// The entry of the account whose sAMAccountName or userPrincipalName is userName, or null.
        /// </summary>
        public SearchResult FindUser(string userName)
        {
            string name = Regex.Replace(userName, @"[\\*()\x00]", m => "\\" + ((int)m.Value[0]).ToString("x2"));
            using (DirectoryEntry root = new DirectoryEntry("LDAP://" + Server + "/" + BaseDN, ElevatedUserName, ElevatedUserPassword))
            {
                DirectorySearcher searcher = new DirectorySearcher(root, "(|(sAMAccountName=" + name + ")(userPrincipalName=" + name + "))");
                SearchResult result = searcher.FindOne();
                // Mono's LDAP client now and then throws from its disconnect: its reader thread, ended by the server's
                // close after the unbind, clears the thread field that the disconnect checked and then aborts.
                try { searcher.Dispose(); }
                catch (NullReferenceException) { }
                return result;
            }
        }

        /// <summary>
        /// Replaces the account's password with an LDAP modify of its userPassword (ADSI's
        /// SetPassword is not there under Mono).
        /// </summary>
        public void SetUserPassword(string userName, string password)
        {
            SearchResult user = FindUser(userName);
            if (user == null)
                throw new Exception(string.Format("user '{0}' was not found on '{1}'", userName, Server));
            using (DirectoryEntry entry = new DirectoryEntry(user.Path, ElevatedUserName, ElevatedUserPassword))
            {
                entry.Properties["userPassword"].Value = password;
                entry.CommitChanges();
            }
        }
    }
}
