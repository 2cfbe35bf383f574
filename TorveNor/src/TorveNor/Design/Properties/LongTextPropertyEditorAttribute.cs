using System;

namespace TorveNor.Design.Properties
{
    /// <summary>Edits a string in a multi-line box of at least <see cref="MinLines"/> lines.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class LongTextPropertyEditorAttribute : Attribute
    {
        public LongTextPropertyEditorAttribute(int minLines)
        {
            MinLines = minLines;
        }

        public int MinLines { get; private set; }
    }
}
