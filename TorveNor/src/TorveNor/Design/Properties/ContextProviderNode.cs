using System.Runtime.Serialization;

namespace TorveNor.Design.Properties
{
	/// <summary>A context node with its child nodes: the whole node tree of an edited object.</summary>
	[DataContract]
	public class ContextProviderNode
	{
		[DataMember] public ContextNode Node { get; set; }
		[DataMember] public ContextProviderNode[] Children { get; set; }
	}
}
