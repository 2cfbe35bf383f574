/*
 * Node model that takes a UIElement through SetView.
 */
using System.Windows;

namespace Decisions.Silverlight.UI.Tree
{
    public interface ISilverUINodeModel
    {
        void SetView(UIElement element);
    }
}
