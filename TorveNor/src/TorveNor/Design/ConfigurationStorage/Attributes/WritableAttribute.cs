using System;

namespace TorveNor.Design.ConfigurationStorage.Attributes
{
	/// <summary>Marks a class whose [WritableValue] members are stored by the configuration storage.</summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = true)]
	public class WritableAttribute : Attribute
	{
	}
}
