using System.Windows.Controls;

namespace Decisions.Silverlight.UI.Controls.Charting
{
    /// <summary>Shows a chart (an IChart) in a panel.</summary>
    public class ChartHost : ContentControl
    {
    }
}
