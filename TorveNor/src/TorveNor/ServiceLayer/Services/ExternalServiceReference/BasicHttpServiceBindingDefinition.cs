using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.ExternalServiceReference
{
    /// <summary>How an outside service's BasicHttp endpoints are reached: the account its WSDL and calls ask for, if any.</summary>
    [DataContract]
    public class BasicHttpServiceBindingDefinition
    {
        [DataMember] public string UserName { get; set; }
        [DataMember] public string Password { get; set; }
    }
}
