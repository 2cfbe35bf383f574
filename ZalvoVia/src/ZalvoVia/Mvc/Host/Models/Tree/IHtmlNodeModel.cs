/*
 * Contract for a tree node with a settable parent link, a child tree and theme style keys.
 */
using System.Web.UI.WebControls;

namespace ZalvoVia.Mvc.Host.Models.Tree
{
	public interface IHtmlNodeModel
	{
		string Label { get; }
		string ImageURI { get; }
		IHtmlNodeModel ParentNode { get; set; }
		IHtmlTreeModel Children { get; }
		bool IsSelectable { get; }
		string StyleThemeKey { get; }
		string LeafStyleThemeKey { get; }
		string NodeIconStyleKey { get; }
	}
}
