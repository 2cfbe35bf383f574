using System;
using System.Linq;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ServerManagement
{
    /// <summary>Which server hosts which instance (server_instances, instance and server, through the ORM).</summary>
    public class ServerInstanceService
    {
        public static readonly ServerInstanceService Instance = new ServerInstanceService();

        /// <summary>
        /// Which instances a user may enter is kept with the accounts, which this build does not
        /// store yet: until it does, this says so.
        /// </summary>
        public ServerInstances[] GetServerIntancesForUser(AbstractUserContext userContext, string userEmail)
        {
            throw new InvalidOperationException("the instances of " + userEmail + " are kept with the accounts, which this build does not store yet");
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
