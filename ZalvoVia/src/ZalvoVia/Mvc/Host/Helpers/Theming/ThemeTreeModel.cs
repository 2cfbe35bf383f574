/*
 * Flat child list for a theme node. Nodes returns a new array copy, in insertion order, on each
 * read.
 */
using System.Collections.Generic;
using ZalvoVia.Mvc.Host.Models.Tree;

namespace ZalvoVia.Mvc.Host.Helpers.Theming
{
	public class ThemeTreeModel : IHtmlTreeModel
	{
		private List<IHtmlNodeModel> nodes = new List<IHtmlNodeModel>();

		public IHtmlNodeModel[] Nodes { get { return nodes.ToArray(); } }

		public void AddNode(IHtmlNodeModel node)
		{
			nodes.Add(node);
		}
	}
}
