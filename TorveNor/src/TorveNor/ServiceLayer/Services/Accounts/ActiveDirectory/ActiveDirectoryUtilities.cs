using System.Linq;

namespace TorveNor.ServiceLayer.Services.Accounts.ActiveDirectory
{
    public class ActiveDirectoryUtilities
    {
        public static ActiveDirectoryServerRegistation[] TEMP = new ActiveDirectoryServerRegistation[0];

        /// <summary>
        /// The registered server that holds the account: "DOMAIN\name" is looked up as "name",
        /// "name@domain" by its user principal name. Null when no server has it.
        /// </summary>
        public ActiveDirectoryServerRegistation GetServerByUserName(string userName)
        {
            string account = userName.Substring(userName.IndexOf('\\') + 1);
            return TEMP.FirstOrDefault(server => server.FindUser(account) != null);
        }
    }
}
