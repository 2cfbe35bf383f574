/*
 * Theme tree node for one control. The label also becomes Control, Category stores the given
 * category name, and both can be set later.
 */
namespace ZalvoVia.Mvc.Host.Helpers.Theming
{
	public class ControlTreeNodeModel : ThemeNodeModel
	{
		string category;
		string control;

		public ControlTreeNodeModel(string label, string category) : base(label)
		{
			Control = label;
			Category = category;
		}

		public string Category
		{
			get { return category; }
			set { category = value; }
		}

		public string Control
		{
			get { return control; }
			set { control = value; }
		}
	}
}
