/*
 * Orders the nodes of a dependency map by depth-first search, so that each node comes after
 * everything it depends on, and rejects cycles.
 */
using System;
using System.Collections.Generic;

namespace TorveNor.Utilities.Data
{
    public static class GraphUtilities
    {
        /// <summary>The nodes of a dependency graph (node → the nodes it depends on), each after those it depends on.</summary>
        public static string[] GetTopologicalOrder(Dictionary<string, HashSet<string>> graph)
        {
            List<string> order = new List<string>();
            // These sets compare names case-insensitively, while lookups in the graph itself use
            // the dictionary's own comparer.
            HashSet<string> done = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            HashSet<string> visiting = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            Action<string> visit = null;
            visit = node =>
            {
                if (done.Contains(node)) return;
                // visiting holds the nodes on the current search path, so meeting one of them
                // again means a cycle. For A→B→A, the search throws at A.
                if (!visiting.Add(node)) throw new InvalidOperationException("dependency cycle at '" + node + "'");
                HashSet<string> dependencies;
                if (graph.TryGetValue(node, out dependencies))
                    foreach (string dependency in dependencies) visit(dependency);
                visiting.Remove(node);
                done.Add(node);
                order.Add(node);
            };
            foreach (string node in graph.Keys) visit(node);
            return order.ToArray();
        }
    }
}
