/*
 * Tree node model wrapping a ContextNode. It is an ISilverNodeModel for tree display, compares
 * against ContextNode instances, and takes a new ContextNode through Update.
 */
using System;
using TorveNor.Design.Flow.Mapping;
using Decisions.Silverlight.UI.Tree;
using TorveNor.Design.Properties;
using Decisions.Silverlight.UI.Controls.PropertyGrid.Model;

namespace Decisions.Silverlight.UI.Controls.PropertyGrid.Model
{
    /// <summary>
    /// Essentially a ContextNode that implements ISilverNodeModel.
    /// </summary>
    public interface IContextNode : ISilverNodeModel, IComparable<ContextNode>
    {
        string Name { get; }
        ContextNode ContextNode { get; }

        void Update(ContextNode node);
    }
}
