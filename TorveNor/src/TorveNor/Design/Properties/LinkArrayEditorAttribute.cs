using System;

namespace TorveNor.Design.Properties
{
    /// <summary>Edits an array as a list of links that open each item, kept in <see cref="SortOrder"/>.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class LinkArrayEditorAttribute : Attribute
    {
        public LinkArrayEditorAttribute(ArraySortOrder sortOrder)
        {
            SortOrder = sortOrder;
        }

        public ArraySortOrder SortOrder { get; private set; }
    }
}
