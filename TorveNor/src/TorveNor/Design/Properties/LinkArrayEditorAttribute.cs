using System;

namespace TorveNor.Design.Properties
{
    /// <summary>Edits an array whose items are kept in step with other items of the component (e.g. tab pages and their children).</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class LinkArrayEditorAttribute : Attribute
    {
        public LinkArrayEditorAttribute(ArraySortOrder sortOrder)
        {
            SortOrder = sortOrder;
        }

        public ArraySortOrder SortOrder { get; }
    }
}
