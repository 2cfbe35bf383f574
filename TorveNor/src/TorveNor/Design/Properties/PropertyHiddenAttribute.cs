using System;

namespace TorveNor.Design.Properties
{
    /// <summary>Keeps a member out of the property grid.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class PropertyHiddenAttribute : Attribute
    {
    }
}
