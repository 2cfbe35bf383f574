using System.Runtime.Serialization;
using TorveNor.Design.Flow.Mapping;

namespace TorveNor.ServiceLayer.Services.ConfigurationStorage
{
    /// <summary>The inputs of an element, each with the members of its type, as an API caller sends them.</summary>
    [DataContract]
    public class ElementInputTypeDescription
    {
        [DataMember] public TypeDescription[] TypeDescription { get; set; }
    }
}
