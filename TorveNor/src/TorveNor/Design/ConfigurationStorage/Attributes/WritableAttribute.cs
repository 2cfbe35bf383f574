using System;

namespace TorveNor.Design.ConfigurationStorage.Attributes
{
    /// <summary>Marks a class whose [WritableValue] members are saved with it.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public class WritableAttribute : Attribute
    {
    }
}
