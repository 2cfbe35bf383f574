using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    /// <summary>A service the server hosts: its contract and implementation.</summary>
    [DataContract]
    public class InstalledService
    {
        [DataMember]
        public string ContractName { get; set; }
        [DataMember]
        public string InstanceTypeName { get; set; }
    }
}
