/*
 * Holds the ordered children of one category path in a property grid tree, first filled from the
 * context provider's child nodes for that path. AddNode places a category, a property row or an
 * embedded grid at its sorted position and raises NodeAdded. RemoveNode and UpdateNode match
 * children by name. A removed subtree is walked so every editor host node in it is told of the
 * removal. Every change replaces the nodes array instead of editing it in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Decisions.Silverlight.UI.Core;
using Decisions.Silverlight.UI.Tree;
using TorveNor.Design.Properties;

namespace Decisions.Silverlight.UI.Controls.PropertyGrid.Model
{
    public sealed class CategoryModel : ISilverTreeDynamicModel
    {
        /// <summary>
        /// Category names from the root down to this category; each child's path is this plus its
        /// own name.
        /// </summary>
        private readonly string[] path;
        /// <summary>
        /// Null until the first add; readers treat null as empty.
        /// </summary>
        private ISilverNodeModel[] nodes;
        private readonly IContextProvider provider;

        public CategoryModel(IContextProvider provider, string[] path)
        {
            this.path = path;
            this.provider = provider;

            // A null or empty result leaves nodes null.
            ContextNode[] nodes = provider.GetChildrenNodes(path);
            if (nodes != null && nodes.Length > 0)
            {
                foreach (ContextNode node in nodes)
                    AddNode(node);
            }
        }

        public ISilverNodeModel[] Nodes
        {
            get { return nodes; }
        }

        public event SilverTreeModelEventHandler NodeAdded;
        public event SilverTreeModelEventHandler NodeRemoved;

        private void OnNodeAdded(ISilverNodeModel node, int index)
        {
            if (NodeAdded != null)
                NodeAdded(this, new SilverTreeModelEventArgs(node, index));
        }

        private void OnNodeRemoved(ISilverNodeModel node, int index)
        {
            if (NodeRemoved != null)
                NodeRemoved(this, new SilverTreeModelEventArgs(node, index));
        }

        internal void AddNode(ContextNode contextNode)
        {
            // A property (row or embedded grid) with the same name already present is ignored, so
            // repeated adds are harmless; categories are not checked here.
            var existingPropertyNode = (nodes ?? new ISilverNodeModel[0]).OfType<PropertyNode>().Where(x => x.Name == contextNode.Name).FirstOrDefault();
            if (existingPropertyNode != null || (nodes ?? new ISilverNodeModel[0]).OfType<PropertyGridModel>().Any(x => x.Name == contextNode.Name))
                return;

            List<ISilverNodeModel> laNodes = new List<ISilverNodeModel>(nodes ?? new ISilverNodeModel[0]);

            // The new node goes before the first IContextNode that sorts after it, or at the end.
            // With existing Index values 1 and 3 and a new Index 2, insertAt becomes 1.
            int insertAt = 0;
            for (; insertAt < laNodes.Count; insertAt++)
            {
                var node = laNodes[insertAt] as IContextNode;
                if (node == null)
                    continue;
                if (node.CompareTo(contextNode) > 0)
                    break;
            }
            // A path of ["General"] and a node named "Size" give ["General","Size"].
            var pathList = path.Concat(new[] { contextNode.Name }).ToArray();
            if (contextNode is ContextCategoryNode)
                laNodes.Insert(insertAt, new CategoryNode(provider, pathList, (ContextCategoryNode)contextNode));
            else if (contextNode is ContextPropertyNode)
            {
                var conProp = (ContextPropertyNode)contextNode;
                // This editor name makes the property a nested grid built on a SubContextBuilder
                // for the property's path, with FailOnError turned off.
                if (conProp.EditorClassName == "default:gridEmbed")
                    laNodes.Insert(insertAt, new PropertyGridModel(new SubContextBuilder(provider, pathList, null)
                    {
                        FailOnError = false
                    }, pathList));
                else
                    laNodes.Insert(insertAt, new PropertyNode(provider, pathList, (ContextPropertyNode)contextNode));
            }

            nodes = laNodes.ToArray();

            if (NodeAdded != null)
                NodeAdded(this, new SilverTreeModelEventArgs(laNodes[insertAt], insertAt));
        }

        internal void RemoveNode(ContextNode contextNode)
        {
            // The query reads the array held when the loop starts, so reassigning nodes inside the
            // loop does not disturb it; each removal finds its index again in the current array.
            foreach (IContextNode node in (nodes ?? new ISilverNodeModel[0]).OfType<IContextNode>().Where(n => n.Name == contextNode.Name))
            {
                if (node == null)
                    continue;

                List<ISilverNodeModel> laNodes = new List<ISilverNodeModel>(nodes);
                int removeAt = laNodes.IndexOf(node);
                if (removeAt == -1)
                    continue;

                laNodes.RemoveAt(removeAt);
                nodes = laNodes.ToArray();

                if (NodeRemoved != null)
                    NodeRemoved(this, new SilverTreeModelEventArgs(node, removeAt));

                // Cleanup happens after NodeRemoved has been raised.
                CleanUpNode(node);
            }
        }

        /// <summary>
        /// Go through and make sure all the edit stuff on down gets a shot at cleaning up if need be.
        /// </summary>
        /// <param name="node"></param>
        private void CleanUpNode(ISilverNodeModel node)
        {
            // Breadth-first walk over the removed node and all of its descendants.
            Queue<ISilverNodeModel> queueOfSuckyAssNodes = new Queue<ISilverNodeModel>();
            queueOfSuckyAssNodes.Enqueue(node);
            while (queueOfSuckyAssNodes.Count > 0)
            {
                ISilverNodeModel item = queueOfSuckyAssNodes.Dequeue();
                if (item is IEditorHostNode)
                    ((IEditorHostNode)item).NodeRemoved();

                if (item.Children != null)
                {
                    foreach (ISilverNodeModel childNode in item.Children.Nodes ?? new ISilverNodeModel[0])
                    {
                        queueOfSuckyAssNodes.Enqueue(childNode);
                    }
                }
            }
        }

        internal void UpdateNode(ContextNode contextNode)
        {
            foreach (IContextNode node in (this.nodes ?? new ISilverNodeModel[0]).OfType<IContextNode>().Where(n => n.Name == contextNode.Name))
            {
                // Every child with a matching name is updated.
                node.Update(contextNode);
            }
        }
    }
}
