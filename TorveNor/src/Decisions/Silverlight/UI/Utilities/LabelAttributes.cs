/*
 * Holds a label's font family, size, color and bold, italic and underline flags. Each is a plain
 * auto-property marked WritableValue on a class marked Writable, with no logic of its own.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;

namespace Decisions.Silverlight.UI.Utilities
{
    /// <summary>Font settings of a component's label or text.</summary>
    [Writable]
    public class LabelAttributes
    {
        [WritableValue]
        public string FontFamily { get; set; }

        [WritableValue]
        public double FontSize { get; set; }

        [WritableValue]
        public DesignerColor LabelColor { get; set; }

        [WritableValue]
        public bool IsBold { get; set; }

        [WritableValue]
        public bool IsItalic { get; set; }

        [WritableValue]
        public bool IsUnderlined { get; set; }
    }
}
