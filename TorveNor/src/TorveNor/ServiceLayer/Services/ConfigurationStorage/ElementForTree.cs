using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.ConfigurationStorage
{
    /// <summary>An entry of an element picker's tree: a folder, or a registered element when IsElement.</summary>
    [DataContract]
    public class ElementForTree
    {
        [DataMember] public string Id { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public bool IsElement { get; set; }
        [DataMember] public ElementForTree[] Children { get; set; }
    }
}
