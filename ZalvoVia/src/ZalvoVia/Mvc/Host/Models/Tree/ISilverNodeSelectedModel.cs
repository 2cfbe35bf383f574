/*
 * Node contract that also reports whether the node is selected.
 */
namespace ZalvoVia.Mvc.Host.Models.Tree
{
    public interface ISilverNodeSelectedModel : IHtmlNodeModel
    {
        bool IsSelected { get; }
    }
}
