using System.Runtime.Serialization;

namespace TorveNor.Design.Properties
{
    /// <summary>A node of a property grid: a category or a property of the edited object, named by its path segment.</summary>
    [DataContract]
    [KnownType(typeof(ContextRootNode))]
    [KnownType(typeof(ContextCategoryNode))]
    [KnownType(typeof(ContextPropertyNode))]
    [KnownType(typeof(ContextListPropertyNode))]
    public abstract class ContextNode
    {
        /// <summary>The path segment: the category's or the member's name.</summary>
        [DataMember]
        public string Name { get; set; }
        /// <summary>The label shown ([PropertyClassification] name, else the member's name).</summary>
        [DataMember]
        public string DisplayName { get; set; }
        [DataMember]
        public int Order { get; set; }
    }
}
