/*
 * Gives a string editor its list of choices. The list is either a fixed array passed to the
 * constructor, or the value of a public property or parameterless method on the edited object,
 * found by name through reflection. GetEditorData calls GetValues, then optionally drops nulls and
 * sorts case-insensitively in the current culture. It packs the result with the editor kind and
 * the null flag under the three key constants. Subclasses can override GetValues to compute the
 * list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TorveNor.Design.Properties
{
    /// <summary>
    /// Edits a string by picking one of a set of values: fixed values, or those of the named property
    /// (or method) of the target object. Subclasses may compute them in <see cref="GetValues"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class SelectStringEditorAttribute : PropertyEditorDataProviderAttribute
    {
        /// <summary>
        /// Keys of the dictionary that GetEditorData returns; the choices, the editor kind and the
        /// null flag are stored under these names.
        /// </summary>
        public const string VALUES_KEY = "Values", TYPE_KEY = "EditorType", ALLOW_NULL_KEY = "AllowNull";

        public SelectStringEditorAttribute(SelectStringEditorType editorType) : this((string)null, editorType, false) { }

        public SelectStringEditorAttribute(string valuesMemberName) : this(valuesMemberName, SelectStringEditorType.Dropdown, false) { }

        public SelectStringEditorAttribute(string valuesMemberName, SelectStringEditorType editorType) : this(valuesMemberName, editorType, false) { }

        /// <summary>
        /// Every other constructor ends here. Sorting starts on, IgnoreNulls starts off, and the
        /// base receives this attribute type's full name.
        /// </summary>
        public SelectStringEditorAttribute(string valuesMemberName, SelectStringEditorType editorType, bool allowNull) : base(typeof(SelectStringEditorAttribute).FullName)
        {
            ValuesMemberName = valuesMemberName;
            EditorType = editorType;
            AllowNull = allowNull;
            SortValues = true;
        }

        /// <summary>
        /// Fixed values win over any member name: GetValues returns them as they are, without
        /// reading the target.
        /// </summary>
        public SelectStringEditorAttribute(string[] values, SelectStringEditorType editorType, bool allowNull) : this((string)null, editorType, allowNull)
        {
            Values = values;
        }

        public string ValuesMemberName { get; private set; }
        public string[] Values { get; private set; }
        public SelectStringEditorType EditorType { get; private set; }
        public bool AllowNull { get; private set; }
        public bool SortValues { get; set; }
        public bool IgnoreNulls { get; set; }

        /// <summary>The values to pick from: the fixed ones, else the named member's (a string array or any list).</summary>
        protected virtual string[] GetValues(object target, MemberInformation member)
        {
            if (Values != null) return Values;
            // Returns an empty array rather than null when there is no target or no member name,
            // so callers always get a list.
            if (target == null || string.IsNullOrEmpty(ValuesMemberName)) return new string[0];
            Type type = target.GetType();
            // A public instance property of that name is read first. A parameterless public method
            // of the same name is invoked only when there is no such property or it returns null.
            object found = type.GetProperty(ValuesMemberName)?.GetValue(target, null)
                ?? type.GetMethod(ValuesMemberName, Type.EmptyTypes)?.Invoke(target, null);
            if (found is string[] strings) return strings;
            // Any other enumerable is converted to strings element by element, and null elements
            // stay null (a List<int> of 3, 1 gives "3", "1"). A value that is not enumerable, or
            // finding nothing, gives an empty array.
            return found is IEnumerable items ? items.Cast<object>().Select(o => o?.ToString()).ToArray() : new string[0];
        }

        public override Dictionary<string, object> GetEditorData(object target, MemberInformation member)
        {
            // Covers an override that returns null.
            IEnumerable<string> values = GetValues(target, member) ?? new string[0];
            if (IgnoreNulls) values = values.Where(v => v != null);
            if (SortValues) values = values.OrderBy(v => v, StringComparer.CurrentCultureIgnoreCase);
            return new Dictionary<string, object>
            {
                [VALUES_KEY] = values.ToArray(),
                [TYPE_KEY] = EditorType,
                [ALLOW_NULL_KEY] = AllowNull
            };
        }
    }
}
