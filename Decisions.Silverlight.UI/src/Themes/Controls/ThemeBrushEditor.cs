/*
 * Shows one SilverThemeBrush as a text box and a color swatch. Setting ThemeBrush fills both from
 * the brush's color. When the text box loses focus, its text is parsed into the brush's Color and
 * the swatch is updated, and text that does not parse reverts to the current color.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Decisions.Silverlight.UI.Themes.Controls
{
    /// <summary>Edits the color of one theme brush (as #RRGGBB or a color name) and shows it.</summary>
    public class ThemeBrushEditor : ContentControl
    {
        readonly TextBox color = new TextBox { MinWidth = 100, Margin = new Thickness(2) };
        readonly Border preview = new Border { Width = 24, Height = 24, Margin = new Thickness(2), BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1) };
        SilverThemeBrush themeBrush;

        public ThemeBrushEditor()
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(color);
            panel.Children.Add(preview);
            Content = panel;
            // Edits apply only when focus leaves the text box, not on each keystroke, so
            // half-typed text is never parsed.
            color.LostFocus += (s, e) => Apply();
        }

        public ThemeEditorContext EditorContext { get; set; }

        public SilverThemeBrush ThemeBrush
        {
            get { return themeBrush; }
            set
            {
                themeBrush = value;
                // With a null brush the text and swatch are cleared, and Apply then ignores edits
                // until a brush is set.
                color.Text = value == null ? string.Empty : value.Color.ToString();
                preview.Background = value == null ? null : new SolidColorBrush(value.Color);
            }
        }

        void Apply()
        {
            if (themeBrush == null) return;
            try
            {
                themeBrush.Color = (Color)ColorConverter.ConvertFromString(color.Text);
                preview.Background = new SolidColorBrush(themeBrush.Color);
            }
            catch (System.FormatException)
            {
                // The brush keeps its old color; only the text is put back.
                color.Text = themeBrush.Color.ToString();
            }
        }
    }
}
