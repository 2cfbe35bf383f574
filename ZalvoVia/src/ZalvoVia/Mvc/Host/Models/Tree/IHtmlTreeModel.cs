/*
 * Tree contract: a model exposes its nodes as an array.
 */
namespace ZalvoVia.Mvc.Host.Models.Tree
{
	public interface IHtmlTreeModel
	{
		IHtmlNodeModel[] Nodes { get; }
	}
}
