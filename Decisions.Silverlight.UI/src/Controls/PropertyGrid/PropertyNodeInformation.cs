using TorveNor.Design.Properties;

namespace Decisions.Silverlight.UI.Controls.PropertyGrid
{
    /// <summary>The property an editor edits: its path in the edited object and its node.</summary>
    public class PropertyNodeInformation
    {
        public PropertyNodeInformation(string[] nodePath, ContextPropertyNode propertyNode)
        {
            NodePath = nodePath;
            PropertyNode = propertyNode;
        }

        public string[] NodePath { get; private set; }

        public ContextPropertyNode PropertyNode { get; private set; }
    }
}
