using System;

namespace TorveNor.Design.Properties
{
    /// <summary>Edits a string member in a multi-line box of the given height.</summary>
    public class LongTextPropertyEditorAttribute : Attribute
    {
        public LongTextPropertyEditorAttribute(int height)
        {
            Height = height;
        }

        public int Height { get; private set; }
    }
}
