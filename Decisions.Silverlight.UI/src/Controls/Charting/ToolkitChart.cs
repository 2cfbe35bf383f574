using System.Windows.Controls;

namespace Decisions.Silverlight.UI.Controls.Charting
{
    /// <summary>A chart drawn with the toolkit's charting series.</summary>
    public class ToolkitChart : Control
    {
    }
}
