/*
 * Node contract that also reports whether the node is expanded.
 */
namespace ZalvoVia.Mvc.Host.Models.Tree
{
    public interface ISilverNodeExpandedModel : IHtmlNodeModel
    {
        bool IsExpanded { get; }
    }
}
