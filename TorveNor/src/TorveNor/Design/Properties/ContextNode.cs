using System.Runtime.Serialization;

namespace TorveNor.Design.Properties
{
    /// <summary>A property or category of an edited object, by name.</summary>
    [DataContract]
    public class ContextNode
    {
        [DataMember] public string Name { get; set; }
    }
}
