using System.Runtime.Serialization;

namespace TorveNor.Design.Properties
{
	/// <summary>A node of an edited object: a category or a property, ordered by Index then Name.</summary>
	[DataContract]
	[KnownType(typeof(ContextCategoryNode))]
	[KnownType(typeof(ContextPropertyNode))]
	public abstract class ContextNode
	{
		[DataMember] public string Name { get; set; }
		[DataMember] public int Index { get; set; }
	}
}
