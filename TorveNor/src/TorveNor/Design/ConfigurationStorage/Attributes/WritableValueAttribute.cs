using System;

namespace TorveNor.Design.ConfigurationStorage.Attributes
{
    /// <summary>Marks a property or field that <see cref="ObjectGraphSerializer"/> writes and reads under the member's name.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class WritableValueAttribute : Attribute
    {
    }
}
