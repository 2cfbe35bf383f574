/*
 * Searches a registered directory server over LDAP for organizational units or groups whose name
 * contains some text, and returns their distinguished names. The caller's context is checked
 * first. The connection is made as the registration's elevated user.
 */
using System.DirectoryServices;
using System.Linq;
using System.ServiceModel;
using System.Text.RegularExpressions;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Accounts.ActiveDirectory
{
    /// <summary>Searches the directory server of a registration over LDAP, bound as its elevated user.</summary>
    [AutoRegisterService("ActiveDirectoryServices", typeof(IActiveDirectoryServices))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class ActiveDirectoryServices : IActiveDirectoryServices
    {
        /// <summary>The distinguished names of the organizational units (or groups) whose name holds the text.</summary>
        public string[] SearchListForActiveDirectory(AbstractUserContext userContext, ActiveDirectoryServerRegistation registration, string searchText, bool searchOnlyOrganizationalUnits)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // Escapes backslash, asterisk, parentheses and NUL as a backslash plus two hex digits,
            // so the text can't change the filter. For example, "R&D (x)" becomes "R&D \28x\29". A
            // null searchText makes Regex.Replace throw.
            string text = Regex.Replace(searchText, @"[\\*()\x00]", m => "\\" + ((int)m.Value[0]).ToString("x2"));
            // The escaped text is wrapped in wildcards, so it matches anywhere in the ou or cn.
            string filter = searchOnlyOrganizationalUnits ? "(&(objectClass=organizationalUnit)(ou=*" + text + "*))" : "(&(objectClass=group)(cn=*" + text + "*))";
            // The entry, the searcher and the result collection are all disposed once the array is
            // built. Only the first distinguishedName value of each result is kept.
            using (DirectoryEntry root = new DirectoryEntry("LDAP://" + registration.Server + "/" + registration.BaseDN, registration.ElevatedUserName, registration.ElevatedUserPassword))
            using (DirectorySearcher searcher = new DirectorySearcher(root, filter, new[] { "distinguishedName" }))
            using (SearchResultCollection results = searcher.FindAll())
                return results.Cast<SearchResult>().Select(r => (string)r.Properties["distinguishedName"][0]).ToArray();
        }
    }
}
