using System;

namespace TorveNor.Design.ConfigurationStorage.Attributes
{
    /// <summary>Marks a class whose objects <see cref="ObjectGraphSerializer"/> writes and reads: its [WritableValue] members, or through <see cref="IWritable"/>.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = true)]
    public class WritableAttribute : Attribute
    {
    }
}
