/*
 * Records, for a property or field, which array editing actions are allowed and the item sort
 * order; all values are fixed at construction because the setters are private.
 */
using System;

namespace TorveNor.Design.Properties
{
    /// <summary>Edits an array: which of add, delete, edit and move up/down the editor offers, and the order of its items.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class ArrayTypeEditorAttribute : Attribute
    {
        /// <summary>
        /// The short form leaves the order as ArraySortOrder.Undefined.
        /// </summary>
        public ArrayTypeEditorAttribute(bool allowAdd, bool allowDelete, bool allowEdit, bool allowMoveUpDown)
            : this(allowAdd, allowDelete, allowEdit, allowMoveUpDown, ArraySortOrder.Undefined) { }

        public ArrayTypeEditorAttribute(bool allowAdd, bool allowDelete, bool allowEdit, bool allowMoveUpDown, ArraySortOrder sortOrder)
        {
            AllowAdd = allowAdd;
            AllowDelete = allowDelete;
            AllowEdit = allowEdit;
            AllowMoveUpDown = allowMoveUpDown;
            SortOrder = sortOrder;
        }

        public bool AllowAdd { get; private set; }
        public bool AllowDelete { get; private set; }
        public bool AllowEdit { get; private set; }
        public bool AllowMoveUpDown { get; private set; }
        public ArraySortOrder SortOrder { get; private set; }
    }
}
