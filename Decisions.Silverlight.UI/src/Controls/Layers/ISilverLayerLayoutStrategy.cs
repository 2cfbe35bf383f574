using System.Windows;

namespace Decisions.Silverlight.UI.Controls.Layers
{
    /// <summary>
    /// Interface for objects that perform a calculation based on child elements to
    /// determine what the content's size should be and where the content should be located.
    /// </summary>
    public interface ISilverLayerLayoutStrategy
    {
        /// <summary>
        /// Calculate the size of the content given the size the window is requesting.
        /// </summary>
        /// <param name="content"></param>
        /// <param name="finalSize"></param>
        /// <returns>rect where first 2 params are x/y and 2nd are the size of the window</returns>
        Rect ArrangeContent(FrameworkElement content, Size finalSize);
    }
}
