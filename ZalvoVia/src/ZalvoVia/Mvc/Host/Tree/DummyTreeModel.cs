/*
 * Tree model with no children. Each read of Nodes allocates a new empty array.
 */
using ZalvoVia.Mvc.Host.Models.Tree;
namespace ZalvoVia.Mvc.Host.Tree
{
	public sealed class DummyTreeModel : IHtmlTreeModel
	{
		public DummyTreeModel()
		{
		}

		public IHtmlNodeModel[] Nodes
		{
			get
			{
				return new IHtmlNodeModel[] { };
			}
		}
	}
}
