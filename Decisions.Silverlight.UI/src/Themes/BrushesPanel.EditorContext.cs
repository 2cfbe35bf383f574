using Decisions.Silverlight.UI.Themes.Controls;

namespace Decisions.Silverlight.UI.Themes
{
    // The other half of BrushesPanel: the theme it edits.
    public partial class BrushesPanel
    {
        public ThemeEditorContext EditorContext { get; private set; }
    }
}
