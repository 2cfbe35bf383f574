using System;

namespace TorveNor.Design.Properties
{
<<<<<<< HEAD
    /// <summary>Edits an array whose items are kept in step with other items of the component (e.g. tab pages and their children).</summary>
=======
    /// <summary>Edits an array as a list of links that open each item, kept in <see cref="SortOrder"/>.</summary>
>>>>>>> core-foundations
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class LinkArrayEditorAttribute : Attribute
    {
        public LinkArrayEditorAttribute(ArraySortOrder sortOrder)
        {
            SortOrder = sortOrder;
        }

<<<<<<< HEAD
        public ArraySortOrder SortOrder { get; }
=======
        public ArraySortOrder SortOrder { get; private set; }
>>>>>>> core-foundations
    }
}
