/*
 * Maps a loosely typed dictionary of settings onto an Active Directory server registration. It
 * also turns distinguished names of directory folders into pairs of root and display name for a
 * tree. GetFolderDictionary calls GetADRootFolderForTree once per folder and gathers the pairs
 * keyed by root.
 */
using TorveNor.ServiceLayer.Services.Accounts.ActiveDirectory;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalvoVia.Mvc.Host.Helpers
{
    public static class ActiveDirectoryHelper
    {
        public static ActiveDirectoryServerRegistation GetActiveDirectoryServerRegistation(Dictionary<string, object> dict)
        {
            ActiveDirectoryServerRegistation adsr  = new ActiveDirectoryServerRegistation();
            // Only this key may be absent. Every other key is read with the indexer, so a missing
            // one throws KeyNotFoundException, and the bool and enum casts throw if the value is
            // null or of another type.
            adsr.ActiveDirectorySettingsId = dict.ContainsKey("ActiveDirectorySettingsId") ? dict["ActiveDirectorySettingsId"] as string : String.Empty;
            adsr.AutoCreateUsersOnInitialLogin = (bool)dict["AutoCreateUsersOnInitialLogin"];
            adsr.BaseDN = dict["BaseDN"] as string;
            adsr.DefaultEmailDomain = dict["DefaultEmailDomain"] as string;
            adsr.DefaultGroups = dict["DefaultGroups"] as string[];
            adsr.DomainName = dict["DomainName"] as string;
            adsr.ElevatedUserName = dict["ElevatedUserName"] as string;
            adsr.ElevatedUserPassword = dict["ElevatedUserPassword"] as string;
            adsr.ExtensionData = dict["ExtensionData"] as System.Runtime.Serialization.ExtensionDataObject;
            adsr.Id = dict["Id"] as string;
            adsr.LDAPSchema = (LDAPSchema)dict["LDAPSchema"];
            // A USN that is null or boxed as any type other than int becomes 0.
            adsr.LastGroupUSN = dict["LastGroupUSN"] is int ? (int)dict["LastGroupUSN"] : 0;
            adsr.LastUserUSN = dict["LastUserUSN"] is int ? (int)dict["LastUserUSN"] : 0;
            adsr.LogonBy = (LogonBy)dict["LogonBy"];
            List<string> selectedGroups = new List<string>();
            // A value that is null or not an object array yields an empty array; otherwise each
            // element is stored as its ToString text.
            object[] objs = dict["SelectedGroups"] as object[];
            if (objs != null && objs.Any())
            {
                foreach (var o in objs)
                {
                    selectedGroups.Add(o.ToString());
                }
            }
            adsr.SelectedGroups = selectedGroups.ToArray();
            List<string> selectedOrgUnits = new List<string>();
            object[] orgUnits = dict["SelectedOrgUnits"] as object[];
			if (orgUnits != null && orgUnits.Any())
			{
				foreach (var o in orgUnits)
				{
					selectedOrgUnits.Add(o.ToString());
				}
			}


			adsr.SelectedOrgUnits = selectedOrgUnits.ToArray();
			
			adsr.Server = dict["Server"] as string;
            adsr.SyncOnlyUsers = (bool)dict["SyncOnlyUsers"];
            adsr.SyncOption = (ActiveDirectorySyncOption)dict["SyncOption"];
            return adsr;
        }

        public static Dictionary<string, string> GetFolderDictionary(string[] folders, string OUNIT)
        {
            Dictionary<string, string> foldersReturn = new Dictionary<string, string>();
            // A null array gives an empty dictionary. Two folders with the same root make Add
            // throw ArgumentException.
            if (folders == null) return foldersReturn;

            foreach (string folder in folders)
            {
				KeyValuePair<string, string> kvp = GetADRootFolderForTree(folder, OUNIT);
				foldersReturn.Add(kvp.Key, kvp.Value);
			}
            return foldersReturn;
        }

		public static KeyValuePair<string, string> GetADRootFolderForTree(string folder, string ounit)
		{
			string root = string.Empty;
			// The root is the text before the first ",DC=", or the whole string when there is
			// none.
			root = folder.Substring(0, folder.Contains(",DC=") ? folder.IndexOf(",DC=") : folder.Length);
			string name;
			string bigName = folder.Split(',')[0];
			// With ounit "OU=", "OU=Sales,OU=East,DC=corp,DC=local" gives root "OU=Sales,OU=East"
			// and name "Sales". "CN=Users,DC=corp" fails the prefix test and takes the text after
			// '=', which is "Users". A first part with no '=' makes that index throw. Replace
			// removes every occurrence of ounit, not only the prefix.
			if (bigName.StartsWith(ounit))
			{
				name = bigName.Replace(ounit, "");
			}
			else
			{
				name = bigName.Split('=')[1];
			}
			return new KeyValuePair<string, string>(root, name);
		}
    }
}
