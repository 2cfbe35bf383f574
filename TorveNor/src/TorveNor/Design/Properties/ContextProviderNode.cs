using System.Runtime.Serialization;

namespace TorveNor.Design.Properties
{
    /// <summary>A node of an edited object's property tree, with the nodes below it.</summary>
    [DataContract]
    public class ContextProviderNode
    {
        [DataMember] public ContextNode Node { get; set; }
        [DataMember] public ContextProviderNode[] Children { get; set; }
    }
}
