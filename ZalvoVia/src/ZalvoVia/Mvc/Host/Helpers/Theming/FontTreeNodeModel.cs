/*
 * Theme tree node built like ControlTreeNodeModel: Control starts as the label, Category holds the
 * given category, and both can be reassigned afterwards.
 */
namespace ZalvoVia.Mvc.Host.Helpers.Theming
{
	public class FontTreeNodeModel : ThemeNodeModel
	{
		string category;
		string control;

		public FontTreeNodeModel(string label, string category)
			: base(label)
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
