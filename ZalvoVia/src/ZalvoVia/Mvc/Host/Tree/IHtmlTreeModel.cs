/*
 * Tree contract: the model exposes its nodes as one array.
 */
namespace ZalvoVia.Mvc.Host.Tree
{
	public interface IHtmlTreeModel
	{
		IHtmlNodeModel[] Nodes { get; }
	}
}
