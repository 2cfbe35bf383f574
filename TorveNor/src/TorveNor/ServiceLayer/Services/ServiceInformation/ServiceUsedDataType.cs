using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.ServiceInformation
{
    /// <summary>A data type a service's callers send or get, with its properties' names and type names.</summary>
    [DataContract]
    public class ServiceUsedDataType
    {
        [DataMember] public string TypeName { get; set; }
        [DataMember] public string[] PropertyNames { get; set; }
        [DataMember] public string[] PropertyTypeNames { get; set; }
    }
}
