using TorveNor.Design.Page.Layouts;

namespace Decisions.Decisions.Components.Silverlight.UI.JSONSchemas
{
    /// <summary>Print layout of a canvas: children placed at pixel positions.</summary>
    public class ExportLayoutCanvas : ExportElement
    {
        public ExportLayoutCanvasChild[] Children { get; set; }
    }
}
