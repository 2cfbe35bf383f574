using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.ServerManagement
{
    /// <summary>A server of the installation, as the server_instances rows point at it.</summary>
    [DataContract]
    public class Server
    {
        [DataMember] public string ServerId { get; set; }
        [DataMember] public string ServerName { get; set; }
    }
}
