/*
 * Wraps another provider and hides nodes from the listings it returns, asking a filter about each
 * node's full path. Only GetRootNodes and GetChildrenNodes are filtered; every call by path, the
 * events and the end of the edit pass to the wrapped provider unchanged, so a hidden node is still
 * reached by its path.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorveNor.Design.Properties
{
    /// <summary>
    /// Shows only the nodes of another provider (WrappedContext) that the filter lets through, by their path; values,
    /// validation and the end of the edit are the wrapped provider's. With onlyRootNodes the filter applies to the root
    /// nodes only and the nodes below them are all shown.
    /// </summary>
    public class FilteredContextProvider : IContextProvider
    {
        /// <summary>
        /// Gets this wrapper and a node's full path, such as [General, Width]; true keeps the node.
        /// </summary>
        private readonly Func<IContextProvider, string[], bool> filter;
        private readonly bool onlyRootNodes;

        public FilteredContextProvider(Func<IContextProvider, string[], bool> filter, IContextProvider wrappedContext, bool onlyRootNodes)
        {
            this.filter = filter;
            this.onlyRootNodes = onlyRootNodes;
            WrappedContext = wrappedContext;
        }

        public IContextProvider WrappedContext { get; private set; }

        /// <summary>
        /// Kept on the wrapper itself, not passed to the wrapped provider.
        /// </summary>
        public string ContextID { get; set; }

        public event ContextProviderEventHandler NodeChanged
        {
            // Handlers are attached to the wrapped provider, so the sender they receive is
            // whatever that provider passes, not this wrapper.
            add { WrappedContext.NodeChanged += value; }
            remove { WrappedContext.NodeChanged -= value; }
        }

        public event ContextProviderEditCompleteEventHandler AfterEditComplete
        {
            add { WrappedContext.AfterEditComplete += value; }
            remove { WrappedContext.AfterEditComplete -= value; }
        }

        public bool IsAsync => WrappedContext.IsAsync;

        private ContextNode[] Filter(string[] parentPath, ContextNode[] nodes)
        {
            // A non-empty parent path means a level below the root, which onlyRootNodes leaves
            // whole.
            if (onlyRootNodes && parentPath.Length > 0) return nodes;
            // Each node's path is the parent path plus its name; the wrapped provider's order is
            // kept.
            return nodes.Where(n => filter(this, parentPath.Concat(new[] { n.Name }).ToArray())).ToArray();
        }

        public ContextNode[] GetRootNodes() => Filter(new string[0], WrappedContext.GetRootNodes());
        /// <summary>
        /// A null path goes to the wrapped provider as null but is filtered as the root level.
        /// </summary>
        public ContextNode[] GetChildrenNodes(string[] path) => Filter(path ?? new string[0], WrappedContext.GetChildrenNodes(path));
        public ValidationIssue[] GetInvalidReasons() => WrappedContext.GetInvalidReasons();
        public ValidationIssue[] GetInvalidReasons(string[] path) => WrappedContext.GetInvalidReasons(path);
        public ObjectEditorInformation GetObjectEditors() => WrappedContext.GetObjectEditors();
        public IContextProvider CreateContextForProperty(string[] path) => WrappedContext.CreateContextForProperty(path);
        public IContextProvider CreateContextForProperty(string[] path, int index) => WrappedContext.CreateContextForProperty(path, index);
        public IContextProvider AddValueAndCreateContext(string[] path, string itemType) => WrappedContext.AddValueAndCreateContext(path, itemType);
        public object GetEditorConfigurationValue(string[] path, string key) => WrappedContext.GetEditorConfigurationValue(path, key);
        public Dictionary<string, object> GetEditorConfigurationValue(string[] path) => WrappedContext.GetEditorConfigurationValue(path);
        public object GetValue(string[] path) => WrappedContext.GetValue(path);
        public void SetValue(string[] path, object value) => WrappedContext.SetValue(path, value);
        public void RemoveValue(string[] path, int index) => WrappedContext.RemoveValue(path, index);
        public int MoveValueUp(string[] path, int index) => WrappedContext.MoveValueUp(path, index);
        public int MoveValueDown(string[] path, int index) => WrappedContext.MoveValueDown(path, index);
        public void EditComplete(EditCompleteType result) => WrappedContext.EditComplete(result);
    }
}
