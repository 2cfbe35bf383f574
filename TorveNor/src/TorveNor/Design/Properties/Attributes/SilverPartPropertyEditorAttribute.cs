using System;

namespace TorveNor.Design.Properties.Attributes
{
    /// <summary>Edits a page part's setting as a choice of its default, a true and a false value, shown by these texts.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class SilverPartPropertyEditorAttribute : Attribute
    {
        public SilverPartPropertyEditorAttribute(string defaultText, string trueText, string falseText)
        {
            DefaultText = defaultText;
            TrueText = trueText;
            FalseText = falseText;
        }

        public string DefaultText { get; private set; }
        public string TrueText { get; private set; }
        public string FalseText { get; private set; }
    }
}
