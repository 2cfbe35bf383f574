using System.Runtime.Serialization;
using TorveNor.Design.Flow.Mapping;

namespace TorveNor.ServiceLayer.Services.ConfigurationStorage
{
    /// <summary>One outcome path of an element and the data it gives, each with the members of its type.</summary>
    [DataContract]
    public class ElementOutputTypeDescription
    {
        [DataMember] public string PathName { get; set; }
        [DataMember] public TypeDescription[] TypeDescriptions { get; set; }
    }
}
