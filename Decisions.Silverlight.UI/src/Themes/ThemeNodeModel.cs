using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Decisions.Silverlight.UI.Tree;

namespace Decisions.Silverlight.UI.Themes
{
    /// <summary>A node of the theme editor's tree of brush folders and controls.</summary>
    public class ThemeNodeModel : ISilverNodeModel, ISilverTreeModel
    {
        readonly List<ISilverNodeModel> children = new List<ISilverNodeModel>();

        public ThemeNodeModel(string label)
        {
            Label = label;
        }

        public string Label { get; private set; }
        public string ImageURI => null;
        public ISilverNodeModel ParentNode { get; set; }
        public ISilverTreeModel Children => this;
        public ISilverNodeModel[] Nodes => children.ToArray();
        public bool IsSelectable => true;
        public Style Style => null;
        public Style LeafStyle => null;
        public string StyleThemeKey => null;
        public string LeafStyleThemeKey => null;

        /// <summary>The child with this label, or null.</summary>
        public ThemeNodeModel GetChildren(string label) => children.OfType<ThemeNodeModel>().FirstOrDefault(c => c.Label == label);

        public void AddChildren(ThemeNodeModel child)
        {
            child.ParentNode = this;
            children.Add(child);
        }
    }

    /// <summary>A folder of the brushes tree (one part of a dotted category).</summary>
    public class CategoryTreeNodeModel : ThemeNodeModel
    {
        public CategoryTreeNodeModel(string label) : base(label) { }
    }

    /// <summary>A control of the brushes tree; its brushes are the theme's for Category and Control.</summary>
    public class ControlTreeNodeModel : ThemeNodeModel
    {
        public ControlTreeNodeModel(string control, string category)
            : base(control)
        {
            Control = control;
            Category = category;
        }

        public string Control { get; private set; }
        public string Category { get; private set; }
    }
}
