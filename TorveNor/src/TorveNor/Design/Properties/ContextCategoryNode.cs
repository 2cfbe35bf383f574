using System.Runtime.Serialization;

namespace TorveNor.Design.Properties
{
	/// <summary>A category grouping properties of an edited object.</summary>
	[DataContract]
	public class ContextCategoryNode : ContextNode
	{
	}
}
