/*
 * Theme tree node for a category; adds nothing to ThemeNodeModel.
 */
namespace ZalvoVia.Mvc.Host.Helpers.Theming
{
	public class CategoryTreeNodeModel : ThemeNodeModel
	{
		public CategoryTreeNodeModel(string label)
			: base(label)
		{
		}
	}
}
