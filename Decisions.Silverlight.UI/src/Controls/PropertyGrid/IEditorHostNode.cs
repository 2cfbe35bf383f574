/*
 * Property grid node hosting an editor: it exposes its context provider and node information, and
 * takes an EditorHost.
 */
using System.Windows;
using TorveNor.Design.Properties;

namespace Decisions.Silverlight.UI.Controls.PropertyGrid
{
    public interface IEditorHostNode
    {
        IContextProvider ContextProvider { get; }
        PropertyNodeInformation NodeInformation { get; }

        void SetEditor(EditorHost host);
        void NodeRemoved();
    }
}
