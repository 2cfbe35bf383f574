using System;

namespace TorveNor.Utilities.Data
{
	/// <summary>Marks a class whose members are read on their own, not through the members of its parent.</summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public class DataMemberAccessorIgnoreParentAttribute : Attribute
	{
	}
}
