using System.Windows;

namespace Decisions.Silverlight.UI.Tree
{
    /// <summary>
    /// This is a basic model interface for an object to be rendered by a SilverTreeView.
    /// The object is asked about its label (as a string) the base URI for the image that should
    /// be loaded for the node.
    /// </summary>
    public interface ISilverNodeModel
    {
        /// <summary>
        /// Tree node: label, image, parent link and the child model.
        /// </summary>
        string Label { get; }
        string ImageURI { get; }
        /// <summary>
        /// Settable so that a parent can attach itself.
        /// </summary>
        ISilverNodeModel ParentNode { get; set; }
        ISilverTreeModel Children { get; }
        /// <summary>
        /// When false the node cannot be selected.
        /// </summary>
        bool IsSelectable { get; }

        /// <summary>
        /// A place to set the style, so that subclasses can provide their own style (for leaf/branch cases).
        /// Note that, if this isn't set but the StyleThemeKey is, then this will be discovered (and re-set) by SilverTreeView
        /// </summary>
        Style Style { get; }

        /// <summary>
        /// This is necessary if the children collection is going to ask for certain leaf/branch styles
        /// (like the form quick add windows).
        /// </summary>
        Style LeafStyle { get; }

        /// <summary>
        /// If set, this will get a brush out of the local theme that will be assigned as the "style" (actually in the future this will be a
        /// generic thing that will look up as the Background value, since that's typical and the most flexible.
        /// </summary>
        string StyleThemeKey { get; }

        /// <summary>
        /// If set, this will get a brush out of the local theme that will be assigned as the "style" (actually in the future this will be a
        /// generic thing that will look up as the Background value, since that's typical and the most flexible.
        /// </summary>
        string LeafStyleThemeKey { get; }

    }
}
