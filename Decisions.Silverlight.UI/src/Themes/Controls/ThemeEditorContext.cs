/*
 * Keeps the brushes of the theme being edited as a list copied once when the context is built. It
 * returns the brushes filed under one category and control.
 */
using System.Collections.Generic;
using System.Linq;

namespace Decisions.Silverlight.UI.Themes.Controls
{
    /// <summary>The theme being edited: its brushes.</summary>
    public class ThemeEditorContext
    {
        public ThemeEditorContext(IEnumerable<SilverThemeBrush> brushes)
        {
            Brushes = brushes.ToList();
        }

        public IEnumerable<SilverThemeBrush> Brushes { get; private set; }

        /// <summary>
        /// Category and control must both match by exact string equality. A pair with no brushes
        /// gives an empty array, never null.
        /// </summary>
        public SilverThemeBrush[] GetThemeBrushes(string category, string control) => Brushes.Where(b => b.Category == category && b.Control == control).ToArray();
    }
}
