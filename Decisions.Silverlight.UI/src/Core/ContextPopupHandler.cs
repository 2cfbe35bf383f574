/*
 * Delegate for a context popup raised by a property editor, as IPropertyEditor.ContextPopup.
 */
using TorveNor.Design.Properties;
using Decisions.Silverlight.UI.Core;

namespace Decisions.Silverlight.UI.Core
{
    public delegate void ContextPopupHandler(IPropertyEditor editor, ContextPopupArgs args);
}
