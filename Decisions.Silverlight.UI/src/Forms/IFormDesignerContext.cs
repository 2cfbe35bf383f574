using Decisions.Silverlight.UI.Contexts;
using Decisions.Silverlight.UI.Controls;

using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Forms;
using Decisions.Silverlight.UI.Adorners;

namespace Decisions.Silverlight.UI.Forms
{
    /// <summary>
    /// Provide a hook for adorners to get context menu contents when the users right click in the forms designer.
    /// </summary>
    public interface IFormDesignerContext: ISilverContext, IAdornerLayerProvider
    {
        /// <summary>
        /// Designer context used by adorners for quick add and for selecting a component.
        /// </summary>
        IFormQuickAddHandler QuickAddHandler { get; }
        void SelectComponent(ISilverFormComponent component);
    }
}
