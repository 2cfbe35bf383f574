using System.Runtime.Serialization;

namespace TorveNor.Design.Properties
{
    /// <summary>The node holding one level of a snapshot.</summary>
    [DataContract]
    public class ContextRootNode : ContextNode
    {
    }
}
