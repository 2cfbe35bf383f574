/*
 * Exposes the data pairs of a DynamicObject to a property grid as a flat list of property nodes,
 * one per pair, each addressed by a one-segment path holding the pair's name. Reads and writes go
 * straight to the pairs, and SetValue raises NodeChanged with a freshly built node. List edits
 * read the value as a sequence, change a copy and write it back as a new array through SetValue.
 * Nested objects and list items get a ReflectionContextProvider of their own. The constructor
 * snapshots every pair's value so EditComplete with Cancel can put them back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorveNor.ServiceLayer.Services.ContextData;

namespace TorveNor.Design.Properties
{
    /// <summary>
    /// Edits the values of a DynamicObject (Target), one node per data pair named as the pair; a value that is an object
    /// of its own is edited by reflection. Cancel puts back the values the pairs had when the provider was made.
    /// </summary>
    public class DynamicObjectContextProvider : IContextProvider
    {
        /// <summary>
        /// Held by position in Target.Data at construction, so the restore on Cancel matches values
        /// to pairs by index, not by name.
        /// </summary>
        private readonly object[] originalValues;

        public DynamicObjectContextProvider(DynamicObject target)
        {
            Target = target;
            // Target must be set first, since Pairs reads Target.Data.
            originalValues = Pairs().Select(p => p.OutputValue).ToArray();
        }

        public DynamicObject Target { get; private set; }

        public string ContextID { get; set; }

        public event ContextProviderEventHandler NodeChanged;
        public event ContextProviderEditCompleteEventHandler AfterEditComplete;

        public bool IsAsync => false;

        /// <summary>
        /// A null Data reads as no pairs, so every lookup sees an empty list.
        /// </summary>
        private DataPair[] Pairs() => Target.Data ?? new DataPair[0];

        private DataPair Find(string[] path)
        {
            // Only a one-segment path can name a pair; null, empty or deeper paths and unknown
            // names all throw, and with duplicate names the first pair wins.
            DataPair pair = path == null || path.Length != 1 ? null : Pairs().FirstOrDefault(p => p.Name == path[0]);
            if (pair == null) throw new ArgumentException("No value at " + (path == null ? "" : string.Join(",", path)));
            return pair;
        }

        private static ContextNode Node(DataPair pair, int index)
        {
            // A null value is typed as string; the type's full name serves as both the property
            // type and the editor class name.
            string type = pair.OutputValue == null ? typeof(string).FullName : pair.OutputValue.GetType().FullName;
            return new ContextPropertyNode { Name = pair.Name, DisplayLabel = pair.Name, Index = index, PropertyTypeName = type, EditorClassName = type };
        }

        public ContextNode[] GetRootNodes() => Pairs().Select(Node).ToArray();
        /// <summary>
        /// Pairs have no children, so any non-empty path yields none.
        /// </summary>
        public ContextNode[] GetChildrenNodes(string[] path) => path == null || path.Length == 0 ? GetRootNodes() : new ContextNode[0];
        public ValidationIssue[] GetInvalidReasons() => new ValidationIssue[0];
        public ValidationIssue[] GetInvalidReasons(string[] path) => new ValidationIssue[0];
        public ObjectEditorInformation GetObjectEditors() => new ObjectEditorInformation { Editors = new EditorInformation[0] };
        public object GetEditorConfigurationValue(string[] path, string key) => null;
        public Dictionary<string, object> GetEditorConfigurationValue(string[] path) => new Dictionary<string, object>();
        public object GetValue(string[] path) => Find(path).OutputValue;

        public void SetValue(string[] path, object value)
        {
            DataPair pair = Find(path);
            pair.OutputValue = value;
            if (NodeChanged != null)
                NodeChanged(this, new ContextProviderEventArgs(path, Node(pair, Array.IndexOf(Pairs(), pair))));
        }

        public IContextProvider CreateContextForProperty(string[] path)
        {
            object value = GetValue(path);
            return value == null ? null : new ReflectionContextProvider(value);
        }

        public IContextProvider CreateContextForProperty(string[] path, int index)
        {
            List<object> items = List(path);
            // An out-of-range index or a null item gives null rather than throwing.
            return index < 0 || index >= items.Count || items[index] == null ? null : new ReflectionContextProvider(items[index]);
        }

        /// <summary>
        /// A null value reads as an empty list; a value that is not enumerable throws on the cast.
        /// </summary>
        private List<object> List(string[] path) => ((System.Collections.IEnumerable)GetValue(path) ?? new object[0]).Cast<object>().ToList();

        /// <summary>Sets the list back as an array of the type the value had (object[] when it had none).</summary>
        private void SetList(string[] path, List<object> items)
        {
            // A string[] value is written back as string[]; a value that is not an array comes
            // back as object[].
            Type itemType = GetValue(path) is Array old ? old.GetType().GetElementType() : typeof(object);
            Array array = Array.CreateInstance(itemType, items.Count);
            for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
            SetValue(path, array);
        }

        public void RemoveValue(string[] path, int index)
        {
            List<object> items = List(path);
            items.RemoveAt(index);
            SetList(path, items);
        }

        public int MoveValueUp(string[] path, int index) => Move(path, index, index - 1);
        public int MoveValueDown(string[] path, int index) => Move(path, index, index + 1);

        private int Move(string[] path, int index, int to)
        {
            List<object> items = List(path);
            // Moving past either end changes nothing and returns the same index, e.g. MoveValueUp
            // at 0 returns 0; otherwise the two items swap and the new index is returned.
            if (to < 0 || to >= items.Count) return index;
            object item = items[index];
            items[index] = items[to];
            items[to] = item;
            SetList(path, items);
            return to;
        }

        /// <summary>Adds a new item of itemType (the list's item type when none is named) to the list at path; the result edits it.</summary>
        public IContextProvider AddValueAndCreateContext(string[] path, string itemType)
        {
            List<object> items = List(path);
            // With no type named and a value that is not an array, type is null and
            // Activator.CreateInstance throws; the type needs a parameterless constructor.
            Type type = string.IsNullOrEmpty(itemType) ? (GetValue(path) as Array)?.GetType().GetElementType() : TorveNor.Utilities.TypeUtilities.FindTypeByFullName(itemType);
            object item = Activator.CreateInstance(type);
            items.Add(item);
            SetList(path, items);
            return new ReflectionContextProvider(item);
        }

        public void EditComplete(EditCompleteType result)
        {
            if (result == EditCompleteType.Cancel)
                for (int i = 0; i < originalValues.Length && i < Pairs().Length; i++) Pairs()[i].OutputValue = originalValues[i];
            if (AfterEditComplete != null)
                AfterEditComplete(this, new ContextProviderEditCompleteEventArgs(result));
        }
    }
}
