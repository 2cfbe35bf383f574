using System;

namespace TorveNor.Design.Properties.Attributes
{
    /// <summary>Edits a list of named, typed data items.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class DataPairTypeListEditorAttribute : Attribute
    {
    }
}
