/*
 * Extension helpers that walk ContextProviderNode trees, plus a DataPair factory. Navigate
 * descends one level for each path segment by matching Node.Name, and DescendantsAndSelf lists a
 * whole tree breadth-first.
 */
using System.Collections.Generic;
using System.Linq;

using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.Design.Properties;

namespace Decisions.Silverlight.UI.Core
{
    public static class Extensions
    {
        internal static ContextProviderNode Navigate(this ContextProviderNode root, string[] path)
        {
            // The path is checked first, so a null or empty path returns root even when root is
            // null.
            if (path == null || path.Length == 0)
                return root;
            else if (root == null)
                return null;
            // A null Children array counts as empty, and null children or nodes are skipped. When
            // names repeat, the first match wins. For example, ["a","b"] finds child "a", recurses
            // with ["b"], then with [] and returns that node.
            var child = (root.Children ?? new ContextProviderNode[0]).FirstOrDefault(c => c != null && c.Node != null && c.Node.Name == path[0]);

            if (child == null)
                return null;
            else
                return Navigate(child, path.Skip(1).ToArray());
        }

        /// <summary>
        /// Yields lazily: root first, then its children in array order, then the grandchildren, and
        /// so on. Null entries are skipped, not yielded.
        /// </summary>
        internal static IEnumerable<ContextProviderNode> DescendantsAndSelf(this ContextProviderNode root)
        {
            if (root == null)
                yield break;

            Queue<ContextProviderNode> todo = new Queue<ContextProviderNode>();

            todo.Enqueue(root);

            while (todo.Count > 0)
            {
                var current = todo.Dequeue();

                if (current == null)
                    continue;

                yield return current;

                var children = current.Children;

                if (children != null && children.Length > 0)
                    foreach (var child in children)
                        todo.Enqueue(child);
            }
        }

        /// <summary>
        /// This is a convenience method for making a DataPair from a value and a key</summary>
        public static DataPair MakeDataPair(this object value, string key)
        {
            // The receiver becomes OutputValue; as an extension call it also works on a null
            // value.
            return new DataPair
            {
                Name = key,
                OutputValue = value
            };
        }
    }
}
