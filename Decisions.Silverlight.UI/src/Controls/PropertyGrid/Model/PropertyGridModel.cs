/*
 * Tree node wrapping a property grid root model built from a ContextBuilder. It serves as a
 * top-level grid or, when given a path, as a grid embedded under a property. It keeps its
 * SilverNode view so it can take a style key from the owning tree.
 */
using System.Windows;
using System.Windows.Controls;
using Decisions.Silverlight.UI.Controls.Timber;
using Decisions.Silverlight.UI.Core;
using Decisions.Silverlight.UI.Tree;
using TorveNor.Design.Properties;

namespace Decisions.Silverlight.UI.Controls.PropertyGrid.Model
{
    public sealed class PropertyGridModel : SilverNodeModelBase<PropertyGridRootNodeModel>, ISilverUINodeModel
    {
        /// <summary>
        /// Set only by the path constructor; without it, Name is null.
        /// </summary>
        private string[] path;
        private bool isEmbedded;

        /// <summary>
        /// A bare provider is wrapped in a KnownContextBuilder.
        /// </summary>
        public PropertyGridModel(IContextProvider provider) : this(new KnownContextBuilder(provider))
        {
        }

        public PropertyGridModel(ContextBuilder builder) : base(new PropertyGridRootNodeModel(builder))
        {
        }

        public PropertyGridModel(ContextBuilder builder, string[] path) : base(new PropertyGridRootNodeModel(builder))
        {
            this.path = path;
        }

        private SilverNode node = null;
        public bool IsEmbedded
        {
            get { return isEmbedded; }
            set { isEmbedded = value; }
        }

        public void SetView(UIElement element)
        {
            // Any element that is not a SilverNode clears the view, and StyleThemeKey then falls
            // back to the base key.
            node = element as SilverNode;
        }

        public override string StyleThemeKey
        {
            get
            {
                SilverTree tree = node == null ? null : node.Tree;
                if (tree == null)
                    return base.StyleThemeKey;

                // Embedded grids use the tree's default node style. Top-level grids use the root
                // style, or the default style when the root key is empty.
                string key = IsEmbedded ? tree.DefaultNodeStyleKey : tree.RootNodeStyleKey;
                if (string.IsNullOrEmpty(key))
                    key = tree.DefaultNodeStyleKey;

                return key;
            }
        }

        public string ContextId
        {
            get { return this.Model.ContextId; }
        }

        /// <summary>Property name of an embedded grid (last element of its path); null for a root grid.</summary>
        internal string Name
        {
            get { return path == null ? null : path[path.Length - 1]; }
        }
    }
}
