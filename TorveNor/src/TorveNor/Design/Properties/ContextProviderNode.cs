using System.Runtime.Serialization;
using TorveNor.ServiceLayer.Services.ContextData;

namespace TorveNor.Design.Properties
{
    /// <summary>A snapshot of a property grid node: the node, its value, its issues, its editor's settings and its children.</summary>
    [DataContract]
    public class ContextProviderNode
    {
        [DataMember]
        public ContextNode Node { get; set; }
        [DataMember]
        public DataPair Value { get; set; }
        [DataMember]
        public ValidationIssue[] ValidationIssues { get; set; }
        [DataMember]
        public DataPair[] EditorConfigurationValues { get; set; }
        [DataMember]
        public ContextProviderNode[] Children { get; set; }
    }
}
