/*
 * Gives editing UI for a context id, either as a child window dialog with editor type, title and
 * default size, or as a panel.
 */
using Decisions.Silverlight.UI.Controls;
using Decisions.Silverlight.UI.Controls.PropertyGrid;
using TorveNor.ServiceLayer.Actions.Common;
using System.Windows;
using System.Windows.Controls;

namespace Decisions.Silverlight.UI.LocalServices
{
    public interface IEditObjectService
    {
        SilverChildWindow GetEditObjectDialog(string contextId, PropertyEditorType editorType, string title, Size defaultSize);
        EditEntityPanel GetEditObjectPanel(string contextId);
    }
}
