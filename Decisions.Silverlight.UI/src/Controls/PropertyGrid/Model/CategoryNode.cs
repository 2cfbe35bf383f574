/*
 * Tree node for one category; its children come from a CategoryModel built for its path. It sorts
 * against context nodes by Index and then by Name, and can descend through child categories by
 * name.
 */
using System;
using System.Linq;
using Decisions.Silverlight.UI.Core;
using Decisions.Silverlight.UI.Tree;
using TorveNor.Design.Properties;

namespace Decisions.Silverlight.UI.Controls.PropertyGrid.Model
{
    public sealed class CategoryNode : SilverNodeModelBase<CategoryModel>, IContextNode
    {
        public ContextCategoryNode ContextNode { get; private set; }

        public CategoryNode(IContextProvider provider, string[] path, ContextCategoryNode node)
            : base(new CategoryModel(provider, path))
        {
            ContextNode = node;
            Update(ContextNode);
        }

        internal CategoryNode Navigate(string[] path)
        {
            // An empty path returns this node. For ["A","B"] it finds child category A and calls
            // Navigate(["B"]) on it; it returns null as soon as a step has no match.
            if (path == null || path.Length == 0)
                return this;

            string next = path[0];
            foreach (ISilverNodeModel model in Model.Nodes)
            {
                var categoryModel = model as CategoryNode;
                if (categoryModel == null)
                    continue;

                if (categoryModel.Name == next)
                    return categoryModel.Navigate(path.Skip(1).ToArray());
            }

            return null;
        }

        #region Implementation of IComparable<ContextNode>

        public int CompareTo(ContextNode other)
        {
            // A null on either side sorts this node first.
            if (other == null || ContextNode == null)
                return -1;

            // Equal Index values fall back to an ordinal-aware name comparison, so "Alpha" sorts
            // before "Beta".
            int result = ContextNode.Index.CompareTo(other.Index);
            if (result == 0)
                result = (ContextNode.Name ?? string.Empty).CompareTo(other.Name);

            return result;
        }

        public string Name
        {
            get { return ContextNode.Name; }
        }

        ContextNode IContextNode.ContextNode
        {
            get { return ContextNode; }
        }

        #endregion

        public void Update(ContextNode node)
        {
            // Copies the incoming name onto the held context node and the label; the constructor
            // calls this with its own node to set the initial label.
            Label = ContextNode.Name = node.Name;
        }
    }
}
