using System.Runtime.Serialization;

namespace TorveNor.Design.Properties
{
    /// <summary>A category of the property grid ([PropertyClassification] categories); its children are the members placed in it.</summary>
    [DataContract]
    public class ContextCategoryNode : ContextNode
    {
    }
}
