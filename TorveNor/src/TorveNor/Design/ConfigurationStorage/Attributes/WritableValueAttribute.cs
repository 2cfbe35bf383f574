using System;

namespace TorveNor.Design.ConfigurationStorage.Attributes
{
    /// <summary>Marks a field or property that is saved with its [Writable] class.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class WritableValueAttribute : Attribute
    {
    }
}
