/*
 * Tree model exposing its nodes as an array of node models.
 */
namespace Decisions.Silverlight.UI.Tree
{
    public interface ISilverTreeModel
    {
        ISilverNodeModel[] Nodes { get; }
    }
}
