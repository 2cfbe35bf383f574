using System;
using System.Linq;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ServerManagement
{
    /// <summary>Which server hosts which instance (server_instances, instance and server, through the ORM).</summary>
    public class ServerInstanceService
    {
        public static readonly ServerInstanceService Instance = new ServerInstanceService();

        /// <summary>
        /// The server_instances rows, their Instance and Server loaded, of the instances the user's account belongs to.
        /// The accounts are kept in the server's one database, which its instances share: an account belongs to all of
        /// them; none when no account has that e-mail address.
        /// </summary>
        public ServerInstances[] GetServerIntancesForUser(AbstractUserContext userContext, string userEmail)
        {
            if (new ORM<Account>().Fetch(new WhereCondition[] { new FieldWhereCondition("email_address", QueryMatchType.Equals, userEmail) }, false, true).Length == 0)
                return new ServerInstances[0];
            ServerInstances[] serverInstances = new ORM<ServerInstances>().Fetch(false, true);
            foreach (ServerInstances serverInstance in serverInstances)
            {
                serverInstance.Instance = new ORM<Instance>().Fetch(serverInstance.InstanceId);
                serverInstance.Server = new ORM<Server>().Fetch(serverInstance.ServerId);
            }
            return serverInstances;
        }

        /// <summary>The server whose server_instances row holds the named instance; null when none does.</summary>
        public Server GetServerHostingInstance(AbstractUserContext userContext, string instanceName)
        {
            Instance instance = new ORM<Instance>().Fetch(new WhereCondition[] { new FieldWhereCondition("instance_name", QueryMatchType.Equals, instanceName) }, false, false).FirstOrDefault();
            if (instance == null)
                return null;
            ServerInstances serverInstance = new ORM<ServerInstances>().Fetch(new WhereCondition[] { new FieldWhereCondition("instance_id", QueryMatchType.Equals, instance.InstanceId) }, false, false).FirstOrDefault(si => si.ServerId != null);
            return serverInstance == null ? null : new ORM<Server>().Fetch(serverInstance.ServerId);
        }
    }
}
