/*
 * Base node of the theme tree. It holds a label, an optional parent and a ThemeTreeModel of
 * children. Its style keys and image are empty, and it is selectable unless a subclass overrides
 * IsSelectable.
 */
using System.Linq;
using ZalvoVia.Mvc.Host.Models.Tree;

namespace ZalvoVia.Mvc.Host.Helpers.Theming
{
	public class ThemeNodeModel : IHtmlNodeModel
    {
        string label;
		IHtmlNodeModel parentNode;
		IHtmlNodeModel[] nodes;

        protected ThemeTreeModel children = new ThemeTreeModel();

		public ThemeNodeModel(string label) {
			this.label = label;
		}

        public IHtmlNodeModel ParentNode
        {
            get { return parentNode; }
            set { parentNode = value; }
        }

        public IHtmlTreeModel Children
        {
            get { return children; }
        }

		public string StyleThemeKey { get { return string.Empty; } }

		public string LeafStyleThemeKey { get { return string.Empty; } }

        public string Label
        {
            get { return label; }
        }

        public virtual string ImageURI
        {
            get { return string.Empty; }
        }

		public string NodeIconStyleKey { get { return string.Empty; } }
		
		/// <summary>
		/// Adds an existing node without setting its ParentNode; the string overload below does set
		/// it.
		/// </summary>
		public void AddChildren(IHtmlNodeModel children)
		{
			this.children.AddNode(children);
		}
		
        public virtual IHtmlNodeModel AddChildren(string label) {
			ThemeNodeModel node = new ThemeNodeModel(label);
			children.AddNode(node);
			node.ParentNode = this;
			return node;
		}
		
		public ThemeNodeModel GetChildren(string label)
		{
			// Returns the first child with that label, or null if there is none. If the first
			// match is not a ThemeNodeModel, the cast throws InvalidCastException.
			return children.Nodes.Where(node => node.Label == label).Cast<ThemeNodeModel>().FirstOrDefault();
		}
		
		public virtual bool IsSelectable { get { return true; } }

        public IHtmlNodeModel[] Nodes
        {
            get { return nodes; }
            private set { nodes = value; }
        }
    }
}
