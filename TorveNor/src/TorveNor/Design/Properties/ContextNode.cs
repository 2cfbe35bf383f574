using System.Runtime.Serialization;

namespace TorveNor.Design.Properties
{
    /// <summary>A property or category of an edited object, by name (its path segment).</summary>
    [DataContract]
    [KnownType(typeof(ContextRootNode))]
    [KnownType(typeof(ContextCategoryNode))]
    [KnownType(typeof(ContextPropertyNode))]
    [KnownType(typeof(ContextListPropertyNode))]
    public class ContextNode
    {
        [DataMember] public string Name { get; set; }
        /// <summary>Where the node is shown among its siblings.</summary>
        [DataMember] public int Index { get; set; }
    }
}
