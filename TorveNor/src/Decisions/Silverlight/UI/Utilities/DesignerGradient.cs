using TorveNor.Design.ConfigurationStorage.Attributes;

namespace Decisions.Silverlight.UI.Utilities
{
    /// <summary>One stop of a designer gradient: its color and its offset (0 to 1).</summary>
    [Writable]
    public class DesignerGradient
    {
        [WritableValue]
        public string Color { get; set; }

        [WritableValue]
        public double Offset { get; set; }
    }
}
