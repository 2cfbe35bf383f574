using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.ServiceInformation
{
    /// <summary>An operation of a hosted service: its parameters (name and type) and what it returns.</summary>
    [DataContract]
    public class ServiceMethodInfo
    {
        [DataMember] public string MethodName { get; set; }
        [DataMember] public string[] ParameterNames { get; set; }
        [DataMember] public string[] ParameterTypeNames { get; set; }
        [DataMember] public string ReturnTypeName { get; set; }
    }
}
