using System;

namespace TorveNor.Design.Properties.Attributes
{
    /// <summary>Shows a member in the property grid without letting it be edited.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class ReadonlyEditorAttribute : Attribute
    {
    }
}
