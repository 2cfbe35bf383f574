/*
 * Builds a property-grid tree over one object by reflection: a member's classification categories
 * become a path of category nodes with the member as a property node at its end, so a path is the
 * categories followed by the member name. Lookups by path go through the currently visible
 * members, worked out again on each call, so hiding by value follows edits. The constructor
 * records every member's value and a Cancel writes those back. Lists are edited as copies written
 * back as new values, and child providers over items or nested objects are new, unregistered
 * instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Utilities;

namespace TorveNor.Design.Properties
{
    /// <summary>
    /// Edits an object's public properties and fields by reflection: [PropertyClassification] places them in categories
    /// and names them, [PropertyHidden] and [PropertyHiddenByValue...] keep them out, the member's editor attribute gives
    /// its editor and settings; values are set back converted to the member's type and checked by the ValidationEngine.
    /// </summary>
    public class ReflectionContextProvider : IContextProvider
    {
        /// <summary>
        /// Member values as read when the provider was made; reference values are the same objects,
        /// so changes made inside them are not undone by restoring.
        /// </summary>
        private readonly Dictionary<MemberInfo, object> originalValues;

        public ReflectionContextProvider(object target)
        {
            Target = target;
            // A null target has no members, so nothing is recorded; a throwing getter makes the
            // constructor throw.
            originalValues = Members().ToDictionary(m => m, GetMemberValue);
        }

        public object Target { get; private set; }

        public string ContextID { get; set; }

        public event ContextProviderEventHandler NodeChanged;
        public event ContextProviderEditCompleteEventHandler AfterEditComplete;

        public bool IsAsync => false;

        public ObjectEditorInformation GetObjectEditors() => new ObjectEditorInformation { Editors = new EditorInformation[0] };

        private IEnumerable<MemberInfo> Members()
        {
            if (Target == null) return new MemberInfo[0];
            // Public instance members only: readable properties without index parameters, and all
            // fields; properties without a setter are included and shown as read-only.
            return Target.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => (m is PropertyInfo p && p.CanRead && p.GetIndexParameters().Length == 0) || m is FieldInfo);
        }

        private IEnumerable<MemberInfo> VisibleMembers()
        {
            // Visibility is judged against the target's current values, so a member can appear or
            // vanish after a SetValue.
            return Members().Where(m => !m.IsDefined(typeof(PropertyHiddenAttribute), true)
                && !m.GetCustomAttributes(typeof(PropertyHiddenByValueAttribute), true).Cast<PropertyHiddenByValueAttribute>().Any(a => a.IsHidden(Target)));
        }

        private static string[] Categories(MemberInfo member)
        {
            PropertyClassificationAttribute c = (PropertyClassificationAttribute)member.GetCustomAttributes(typeof(PropertyClassificationAttribute), true).FirstOrDefault();
            // No classification places the member at the root.
            return c == null ? new string[0] : c.Categories;
        }

        private static int Order(MemberInfo member)
        {
            PropertyClassificationAttribute c = (PropertyClassificationAttribute)member.GetCustomAttributes(typeof(PropertyClassificationAttribute), true).FirstOrDefault();
            // Members without classification sort with order 0.
            return c == null ? 0 : c.Order;
        }

        private static Type MemberType(MemberInfo member)
        {
            return member is PropertyInfo p ? p.PropertyType : ((FieldInfo)member).FieldType;
        }

        private object GetMemberValue(MemberInfo member)
        {
            return member is PropertyInfo p ? p.GetValue(Target, null) : ((FieldInfo)member).GetValue(Target);
        }

        private void SetMemberValue(MemberInfo member, object value)
        {
            if (member is PropertyInfo p) p.SetValue(Target, value, null);
            else ((FieldInfo)member).SetValue(Target, value);
        }

        private static Attribute EditorAttribute(MemberInfo member)
        {
            // The first attribute that is a PropertyEditorAttribute or whose type name ends with
            // EditorAttribute, such as TagsEditorAttribute.
            return member.GetCustomAttributes(true).OfType<Attribute>()
                .FirstOrDefault(a => a is PropertyEditorAttribute || a.GetType().Name.EndsWith("EditorAttribute"));
        }

        private ContextNode BuildPropertyNode(MemberInfo member)
        {
            Type type = MemberType(member);
            PropertyClassificationAttribute c = (PropertyClassificationAttribute)member.GetCustomAttributes(typeof(PropertyClassificationAttribute), true).FirstOrDefault();
            Attribute editor = EditorAttribute(member);
            // Only arrays become list nodes, carrying their element type's full name; other
            // collections are plain properties.
            ContextPropertyNode node = type.IsArray ? new ContextListPropertyNode() { ItemTypeName = type.GetElementType().FullName } : new ContextPropertyNode();
            node.Name = member.Name;
            node.DisplayLabel = c != null && !string.IsNullOrEmpty(c.Name) ? c.Name : member.Name;
            node.Index = Order(member);
            node.PropertyTypeName = type.FullName;
            // PropertyEditorAttribute gives its EditorTypeName; another editor attribute gives its
            // type name without Attribute, so TagsEditorAttribute yields TagsEditor; without one,
            // the member type's full name, such as System.Int32.
            node.EditorClassName = editor is PropertyEditorAttribute pe ? pe.EditorTypeName : editor != null ? editor.GetType().Name.Substring(0, editor.GetType().Name.Length - "Attribute".Length) : type.FullName;
            // Read-only when the property has no setter or the member is marked
            // ReadonlyEditorAttribute.
            node.IsReadOnly = (member is PropertyInfo p && !p.CanWrite) || member.IsDefined(typeof(ReadonlyEditorAttribute), true);
            node.IsRequired = member.IsDefined(typeof(RequiredPropertyAttribute), true);
            return node;
        }

        /// <summary>The categories directly under <paramref name="categoryPath"/> and the members placed at it.</summary>
        private ContextNode[] GetNodesAt(string[] categoryPath)
        {
            List<ContextNode> nodes = new List<ContextNode>();
            foreach (MemberInfo member in VisibleMembers())
            {
                string[] categories = Categories(member);
                // Members whose categories do not start with categoryPath belong elsewhere; at
                // [General], categories [Layout] are skipped while [General] and [General, Size]
                // match.
                if (categories.Length < categoryPath.Length || !categories.Take(categoryPath.Length).SequenceEqual(categoryPath)) continue;
                if (categories.Length == categoryPath.Length)
                {
                    nodes.Add(BuildPropertyNode(member));
                    continue;
                }
                // A longer category path shows only its next segment here, once per name, with the
                // smallest Order of the members under it; orders 3 and 1 under Size give Size
                // index 1.
                string name = categories[categoryPath.Length];
                ContextNode category = nodes.FirstOrDefault(n => n is ContextCategoryNode && n.Name == name);
                if (category == null) nodes.Add(new ContextCategoryNode() { Name = name, Index = Order(member) });
                else category.Index = Math.Min(category.Index, Order(member));
            }
            // Sorted by Index, ties by Name, so categories and properties interleave.
            return nodes.OrderBy(n => n.Index).ThenBy(n => n.Name).ToArray();
        }

        public ContextNode[] GetRootNodes()
        {
            return GetNodesAt(new string[0]);
        }

        public ContextNode[] GetChildrenNodes(string[] path)
        {
            return GetNodesAt(path ?? new string[0]);
        }

        /// <summary>The member a path names: its last segment, placed under the categories before it.</summary>
        private MemberInfo FindMember(string[] path)
        {
            if (path == null || path.Length == 0) throw new ArgumentException("No member in an empty path.");
            string[] categories = path.Take(path.Length - 1).ToArray();
            // The full category path must match, so a member with categories [General] is found by
            // [General, Width] but not by [Width]; hidden members are never found and throw.
            MemberInfo member = VisibleMembers().FirstOrDefault(m => m.Name == path[path.Length - 1] && Categories(m).SequenceEqual(categories));
            if (member == null) throw new ArgumentException("No property at " + string.Join(",", path));
            return member;
        }

        public object GetValue(string[] path)
        {
            return GetMemberValue(FindMember(path));
        }

        /// <summary>Sets the member and tells listeners that its node changed.</summary>
        public void SetValue(string[] path, object value)
        {
            MemberInfo member = FindMember(path);
            // Conversion comes first, so a value that cannot be converted throws before the member
            // is touched.
            SetMemberValue(member, ConvertTo(value, MemberType(member)));
            if (NodeChanged != null)
                NodeChanged(this, new ContextProviderEventArgs(path, BuildPropertyNode(member)));
        }

        private static object ConvertTo(object value, Type type)
        {
            // Null, and values already of the member's type, pass unchanged.
            if (value == null || type.IsInstanceOfType(value)) return value;
            // Nullable types convert to their underlying type, so "5" for int? gives 5.
            Type inner = Nullable.GetUnderlyingType(type) ?? type;
            // An empty string means no value for any non-string type.
            if (value is string text && text.Length == 0 && inner != typeof(string)) return null;
            // Enum.Parse accepts a member name or a numeric string.
            if (inner.IsEnum) return Enum.Parse(inner, value.ToString());
            // Arrays are rebuilt element by element with the same rules, so ["1", "2"] for int[]
            // gives a new int array of 1 and 2.
            if (inner.IsArray && value is IEnumerable items)
            {
                object[] converted = items.Cast<object>().Select(i => ConvertTo(i, inner.GetElementType())).ToArray();
                Array array = Array.CreateInstance(inner.GetElementType(), converted.Length);
                Array.Copy(converted, array, converted.Length);
                return array;
            }
            if (inner == typeof(Guid)) return new Guid(value.ToString());
            if (inner == typeof(TimeSpan)) return TimeSpan.Parse(value.ToString(), CultureInfo.InvariantCulture);
            // Invariant culture, so "1.5" becomes 1.5 for double whatever the server's culture.
            return Convert.ChangeType(value, inner, CultureInfo.InvariantCulture);
        }

        public ValidationIssue[] GetInvalidReasons()
        {
            return ValidationEngine.RunRulesOnObject(Target);
        }

        public ValidationIssue[] GetInvalidReasons(string[] path)
        {
            // Issues are matched by the last path segment only; an empty or null path selects the
            // issues whose ReferenceProperty is null.
            string name = path == null || path.Length == 0 ? null : path[path.Length - 1];
            return GetInvalidReasons().Where(i => i.ReferenceProperty == name).ToArray();
        }

        /// <summary>The settings of the member's editor: those a data-provider editor gives for the target, else the editor attribute's own properties.</summary>
        public Dictionary<string, object> GetEditorConfigurationValue(string[] path)
        {
            Attribute editor = EditorAttribute(FindMember(path));
            // A data-provider editor computes settings for the current target, given an empty
            // MemberInformation; a null result becomes an empty dictionary.
            if (editor is PropertyEditorDataProviderAttribute provider)
                return provider.GetEditorData(Target, new MemberInformation()) ?? new Dictionary<string, object>();
            if (editor == null) return new Dictionary<string, object>();
            // Otherwise the attribute's own public properties, leaving out those declared on
            // Attribute and PropertyEditorAttribute; TagsEditorAttribute therefore gives an empty
            // dictionary.
            return editor.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.DeclaringType != typeof(Attribute) && p.DeclaringType != typeof(PropertyEditorAttribute) && p.GetIndexParameters().Length == 0)
                .ToDictionary(p => p.Name, p => p.GetValue(editor, null));
        }

        /// <summary>Cancel puts back the values the members had when the provider was made; the other ends keep the edits. Listeners are told.</summary>
        public void EditComplete(EditCompleteType completeType)
        {
            // Properties without a setter are skipped on restore; fields are always written back.
            if (completeType == EditCompleteType.Cancel)
                foreach (KeyValuePair<MemberInfo, object> original in originalValues)
                    if (!(original.Key is PropertyInfo p) || p.CanWrite) SetMemberValue(original.Key, original.Value);
            if (AfterEditComplete != null)
                AfterEditComplete(this, new ContextProviderEditCompleteEventArgs(completeType));
        }

        /// <summary>The value of the named setting (any case) on the member's attributes, for instance its editor attribute.</summary>
        public object GetEditorConfigurationValue(string[] path, string key)
        {
            // Unlike the overload above, every attribute of the member is searched, in the order
            // reflection returns them, and the first with a property of that name wins.
            foreach (object attribute in FindMember(path).GetCustomAttributes(true))
            {
                PropertyInfo setting = attribute.GetType().GetProperty(key, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (setting != null) return setting.GetValue(attribute, null);
            }
            return null;
        }

        private List<object> GetList(string[] path, out MemberInfo member)
        {
            member = FindMember(path);
            // A null list reads as empty; items are copied into a new list, so edits reach the
            // member only through SetList.
            return ((IEnumerable)GetMemberValue(member) ?? new object[0]).Cast<object>().ToList();
        }

        private void SetList(MemberInfo member, List<object> items)
        {
            // The list is written back as a new value converted to the member's type, such as a
            // new array for an array member.
            SetMemberValue(member, ConvertTo(items.ToArray(), MemberType(member)));
        }

        public void RemoveValue(string[] path, int index)
        {
            List<object> items = GetList(path, out MemberInfo member);
            // An index outside the list throws ArgumentOutOfRangeException and the member is left
            // as it was.
            items.RemoveAt(index);
            SetList(member, items);
        }

        public int MoveValueUp(string[] path, int index)
        {
            return Move(path, index, index - 1);
        }

        public int MoveValueDown(string[] path, int index)
        {
            return Move(path, index, index + 1);
        }

        /// <summary>Swaps the items at index and to; an item at the end it moves toward stays. Returns its index.</summary>
        private int Move(string[] path, int index, int to)
        {
            List<object> items = GetList(path, out MemberInfo member);
            // With three items, moving index 0 up gives to -1, so nothing changes and 0 is
            // returned; moving index 1 down swaps 1 and 2 and returns 2.
            if (to < 0 || to >= items.Count) return index;
            object item = items[index];
            items[index] = items[to];
            items[to] = item;
            SetList(member, items);
            return to;
        }

        /// <summary>Adds a new item of itemType (the list's item type when none is named) to the list at path; the result edits it.</summary>
        public IContextProvider AddValueAndCreateContext(string[] path, string itemType)
        {
            List<object> items = GetList(path, out MemberInfo member);
            // With no type named, the member's array element type is used; a named type is looked
            // up by full name, and Activator needs a public parameterless constructor.
            Type type = string.IsNullOrEmpty(itemType) ? MemberType(member).GetElementType() : TypeUtilities.FindTypeByFullName(itemType);
            object item = Activator.CreateInstance(type);
            items.Add(item);
            SetList(member, items);
            // The new provider is not registered; ContextProviderService opens its target through
            // FormEditService.
            return new ReflectionContextProvider(item);
        }

        public IContextProvider CreateContextForProperty(string[] path)
        {
            object value = GetValue(path);
            return value == null ? null : new ReflectionContextProvider(value);
        }

        public IContextProvider CreateContextForProperty(string[] path, int index)
        {
            List<object> items = GetList(path, out MemberInfo member);
            // An index outside the list or a null item gives null.
            return index < 0 || index >= items.Count || items[index] == null ? null : new ReflectionContextProvider(items[index]);
        }
    }
}
