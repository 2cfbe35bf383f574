using System;

namespace TorveNor.Design.ConfigurationStorage.Attributes
{
	/// <summary>Marks a property or field that the configuration storage writes and reads.</summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public class WritableValueAttribute : Attribute
	{
	}
}
