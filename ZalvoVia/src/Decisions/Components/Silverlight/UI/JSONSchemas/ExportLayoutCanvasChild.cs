/*
 * Serialized shape of one canvas child: its exported content and its Left and Top position.
 */
using TorveNor.Design.Page.Layouts;

namespace Decisions.Decisions.Components.Silverlight.UI.JSONSchemas
{
    public class ExportLayoutCanvasChild
    {
        public ExportElement Content { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
    }
}
