using System;

namespace TorveNor.Design.Properties.Attributes
{
    /// <summary>Edits a string array as a list of strings, headed <see cref="Title"/>.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class StringListAttribute : Attribute
    {
        public StringListAttribute(string title)
        {
            Title = title;
        }

        public string Title { get; private set; }
    }
}
