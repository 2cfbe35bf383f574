using System.Linq;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Accounts.ActiveDirectory
{
    public class ActiveDirectoryUtilities
    {
        /// <summary>
        /// The registered server that holds the account: "DOMAIN\name" is looked up as "name",
        /// "name@domain" by its user principal name. Null when no server has it.
        /// </summary>
        public ActiveDirectoryServerRegistation GetServerByUserName(string userName)
        {
            string account = userName.Substring(userName.IndexOf('\\') + 1);
            return new ORM<ActiveDirectoryServerRegistation>().Fetch().FirstOrDefault(server => server.FindUser(account) != null);
        }
    }
}
