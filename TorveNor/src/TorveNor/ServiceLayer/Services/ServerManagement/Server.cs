using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.ServerManagement
{
    /// <summary>A server of the installation: its row of the "server" table, by name (server_instances.server_id).</summary>
    [DataContract]
    [ORMEntity("server")]
    public class Server
    {
        [ORMPrimaryKeyField]
        [DataMember] public string EntityName { get; set; }

        /// <summary>Its name, the key.</summary>
        public string ServerName { get => EntityName; set => EntityName = value; }
    }
}
