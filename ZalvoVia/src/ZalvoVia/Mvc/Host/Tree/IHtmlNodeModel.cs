/*
 * Tree node contract matching the Models.Tree one, but adding WebControls Style and LeafStyle
 * objects beside the theme keys.
 */
using System.Web.UI.WebControls;

namespace ZalvoVia.Mvc.Host.Tree
{
	public interface IHtmlNodeModel
	{
		string Label { get; }
		string ImageURI { get; }
		IHtmlNodeModel ParentNode { get; set; }
		IHtmlTreeModel Children { get; }
        bool IsSelectable { get; }
        Style Style { get; }
        Style LeafStyle { get; }

		string StyleThemeKey { get; }
		string LeafStyleThemeKey { get; }
		string NodeIconStyleKey { get; }
	}
}
